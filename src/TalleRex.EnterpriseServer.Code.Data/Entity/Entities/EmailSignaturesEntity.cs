/*
 * Maps an email signature with HTML and text bodies, QR code settings, an optional AccountId and a
 * UsersEnabled flag. It links many-to-many to signature groups.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EmailSignatures")]
public partial class EmailSignaturesEntity
{
    [Key]
    public int ID { get; set; }

    public int ItemID { get; set; }

    [StringLength(255)]
    public string Name { get; set; } = null!;

    public string? Html { get; set; }

    public string? Text { get; set; }

    [StringLength(500)]
    public string? QrCodeFields { get; set; }

    public int? QrCodeSize { get; set; }

    [StringLength(7)]
    public string? QrCodeColor { get; set; }

    [StringLength(7)]
    public string? QrCodeSecondaryColor { get; set; }

    /// <summary>
    /// Nullable bool, so null is a third state distinct from false, as it is for UsersEnabled.
    /// </summary>
    public bool? QrCodeTransparent { get; set; }

    public int? AccountId { get; set; }

    public bool? UsersEnabled { get; set; }

    /// <summary>
    /// Counterpart of EmailSignatureGroupsEntity.EmailSignature; EmailSignatureId names the join
    /// column that refers to this signature's ID.
    /// </summary>
    [ForeignKey("EmailSignatureId")]
    [InverseProperty("EmailSignature")]
    public virtual ICollection<EmailSignatureGroupsEntity> EmailSignatureGroup { get; set; } = new List<EmailSignatureGroupsEntity>();
}
