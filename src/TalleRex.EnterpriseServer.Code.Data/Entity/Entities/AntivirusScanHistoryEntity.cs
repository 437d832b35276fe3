/*
 * Maps a row of AntivirusScanHistory with a required site, start and end datetimes, and an integer
 * IsInfected that may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AntivirusScanHistory")]
public class AntivirusScanHistoryEntity
{
    [Key]
    public int ID { get; set; }

    public int SiteID { get; set; }

    public int? IsInfected { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime StartTime { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime EndTime { get; set; }
}
