/*
 * Entity Framework Core entity for one log entry on a document, holding the user, creation time
 * and a comment up to 4000 characters.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DocumentsLog")]
public class DocumentsLogEntity
{
    [Key]
    public int Id { get; set; }

    public int DocumentId { get; set; }

    public int UserId { get; set; }

    public DateTimeOffset CreatedDate { get; set; }

    [StringLength(4000)]
    public string Comment { get; set; }

    /// <summary>
    /// DocumentId is the foreign key; DocumentsEntity.DocumentsLog is the inverse collection.
    /// </summary>
    [ForeignKey("DocumentId")]
    [InverseProperty("DocumentsLog")]
    public virtual DocumentsEntity Document { get; set; }
}
