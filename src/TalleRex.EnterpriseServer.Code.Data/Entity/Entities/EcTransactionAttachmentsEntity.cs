/*
 * Maps a link from a transaction to a stored file, keyed by (UserId, Id).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("UserId", "Id")]
[Table("EcTransactionAttachments")]
public partial class EcTransactionAttachmentsEntity
{
    [Key]
    public int Id { get; set; }

    [Key]
    public int UserId { get; set; }

    public int TransactionId { get; set; }

    public int FileId { get; set; }

    /// <summary>
    /// Shares UserId with the key, so the attachment can only reference a transaction of the same
    /// user.
    /// </summary>
    [ForeignKey("UserId, TransactionId")]
    [InverseProperty("EcTransactionAttachments")]
    public virtual EcTransactionsEntity EcTransactions { get; set; } = null!;

    /// <summary>
    /// Required link to FilesEntity through FileId alone, with no UserId part.
    /// </summary>
    [ForeignKey("FileId")]
    [InverseProperty("EcTransactionAttachments")]
    public virtual FilesEntity File { get; set; } = null!;
}
