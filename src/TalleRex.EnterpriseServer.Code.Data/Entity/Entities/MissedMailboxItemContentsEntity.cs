/*
 * Maps rows of content text filed under a ClassName. The index is non-unique, so many rows may
 * share a class name and can be looked up by it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(ClassName), Name = "IX_MissedMailboxItemContents")]
[Table("MissedMailboxItemContents")]
public class MissedMailboxItemContentsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string ClassName { get; set; }

    [Unicode(false)]
    public string Content { get; set; }
}
