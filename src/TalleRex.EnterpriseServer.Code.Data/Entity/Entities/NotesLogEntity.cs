/*
 * Maps one NotesLog row: a comment made by a UserId on a parent note, with its creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("NotesLog")]
public class NotesLogEntity
{
    [Key]
    public int ID { get; set; }

    public int NoteId { get; set; }

    public int UserId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    public string Comment { get; set; }

    /// <summary>
    /// NoteId is non-nullable, so each log row must reference an existing note.
    /// </summary>
    [ForeignKey("NoteId")]
    [InverseProperty("NotesLog")]
    public virtual NotesEntity Note { get; set; }
}
