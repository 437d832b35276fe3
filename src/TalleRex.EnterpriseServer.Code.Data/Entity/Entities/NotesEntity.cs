/*
 * Maps a Notes row belonging to a UserId, with audit fields, privacy and AI-use flags, and a
 * collection of log rows that reference it through NoteId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The index is non-unique, so a user may have many notes, and listing them by UserId avoids a
/// scan.
/// </summary>
[Index(nameof(UserId), Name = "IX_Notes_UserId")]
[Table("Notes")]
public class NotesEntity
{
    [Key]
    public int ID { get; set; }

    public int UserId { get; set; }

    public string Note { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime UpdatedDate { get; set; }

    public bool IsPrivate { get; set; }

    public int UpdatedBy { get; set; }

    public int CreatedBy { get; set; }

    public bool UseInAIDecisionMaking { get; set; }

    [InverseProperty("Note")]
    public virtual ICollection<NotesLogEntity> NotesLog { get; set; } = new List<NotesLogEntity>();
}
