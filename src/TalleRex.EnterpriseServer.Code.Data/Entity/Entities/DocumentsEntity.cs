/*
 * Entity Framework Core entity for a document or folder tied to a drive item. It records its
 * parent folder, privacy flag, creator and updater, and owning user, and carries a log of
 * DocumentsLogEntity rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Documents")]
[Index("DriveItemId", Name = "IX_Documents")]
public class DocumentsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string DriveItemId { get; set; }

    public int UserId { get; set; }

    [StringLength(256)]
    public string ParentFolderId { get; set; }

    public bool IsFolder { get; set; }

    public bool IsPrivate { get; set; }

    /// <summary>
    /// Created and updated dates are DateTimeOffset, keeping their UTC offset.
    /// </summary>
    public DateTimeOffset CreatedDate { get; set; }

    public DateTimeOffset UpdatedDate { get; set; }

    public int CreatedBy { get; set; }

    public int UpdatedBy { get; set; }

    /// <summary>
    /// UserId is the foreign key to UsersEntity, whose inverse collection is Documents.
    /// </summary>
    [ForeignKey("UserId")]
    [InverseProperty("Documents")]
    public virtual UsersEntity User { get; set; }

    /// <summary>
    /// Starts as an empty list; DocumentsLogEntity.Document is its inverse.
    /// </summary>
    [InverseProperty("Document")]
    public virtual ICollection<DocumentsLogEntity> DocumentsLog { get; set; } = new List<DocumentsLogEntity>();
}
