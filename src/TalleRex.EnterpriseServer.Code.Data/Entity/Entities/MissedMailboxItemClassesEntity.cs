/*
 * Maps a table that holds one Counter per ClassName. ClassName is the primary key, so each class
 * name has a single row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("MissedMailboxItemClasses")]
public class MissedMailboxItemClassesEntity
{
    [Key]
    [StringLength(256)]
    public string ClassName { get; set; }

    public long Counter { get; set; }
}
