/*
 * Entity Framework Core entity tracking the indexing state of one drive item for a user, holding
 * its drive IDs, file name, modification time, last index time, status and last error.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DocumentIndexState")]
public class DocumentIndexStateEntity
{
    [Key]
    public int Id { get; set; }

    public int UserID { get; set; }

    [StringLength(256)]
    public string DriveId { get; set; }

    [StringLength(256)]
    public string DriveItemId { get; set; }

    [StringLength(500)]
    public string FileName { get; set; }

    public bool IsFolder { get; set; }

    /// <summary>
    /// DateTimeOffset keeps the UTC offset, unlike the datetime columns used elsewhere.
    /// </summary>
    public DateTimeOffset LastModifiedDateTime { get; set; }

    /// <summary>
    /// Nullable, so a row can exist before any index time is stored.
    /// </summary>
    public DateTimeOffset? LastIndexedDateTime { get; set; }

    /// <summary>
    /// Stored as a plain int with no enum mapping here.
    /// </summary>
    public int IndexStatus { get; set; }

    [StringLength(4000)]
    public string LastError { get; set; }

    /// <summary>
    /// UserID is the foreign key to UsersEntity, whose inverse collection is DocumentIndexState.
    /// </summary>
    [ForeignKey("UserID")]
    [InverseProperty("DocumentIndexState")]
    public virtual UsersEntity User { get; set; }
}
