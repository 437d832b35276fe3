/*
 * Maps a row of AntivirusInfectedHistory that holds a file name, a virus name, a datetime, a
 * ScanID and an optional SiteID. No navigation to a scan row is declared, so ScanID is a plain
 * integer.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AntivirusInfectedHistory")]
public class AntivirusInfectedHistoryEntity
{
    [Key]
    public int ID { get; set; }

    public int? SiteID { get; set; }

    [StringLength(255)]
    public string FileName { get; set; }

    [StringLength(255)]
    public string VirusName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime Date { get; set; }

    public int ScanID { get; set; }
}
