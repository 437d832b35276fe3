/*
 * Maps a Versions row keyed by the long Version number itself, not a surrogate Id, with an
 * optional build date and database version text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Versions")]
public class VersionsEntity
{
    [Key]
    public long Version { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? BuildDate { get; set; }

    [StringLength(1024)]
    public string? DatabaseVersion { get; set; }
}
