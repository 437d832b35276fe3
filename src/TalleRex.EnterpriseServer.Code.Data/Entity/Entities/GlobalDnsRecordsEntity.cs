using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A DNS record template that every zone made under its owner gets: a server, a service or a space (one of the three
/// ids is set). With IPAddressID set, the record's data is that address's external IP when a zone is made.
/// </summary>
[Table("GlobalDnsRecords")]
[Index("ServiceID", Name = "IX_GlobalDnsRecords_ServiceID")]
[Index("ServerID", Name = "IX_GlobalDnsRecords_ServerID")]
[Index("PackageID", Name = "IX_GlobalDnsRecords_PackageID")]
public class GlobalDnsRecordsEntity
{
    [Key]
    public int RecordID { get; set; }

    /// <summary>The type's name: A, MX, SRV...</summary>
    [StringLength(10)]
    public string RecordType { get; set; } = null!;

    [StringLength(50)]
    public string? RecordName { get; set; }

    [StringLength(500)]
    public string? RecordData { get; set; }

    public int MXPriority { get; set; }
    public int? SrvPriority { get; set; }
    public int? SrvWeight { get; set; }
    public int? SrvPort { get; set; }
    public int? IPAddressID { get; set; }
    public int? ServiceID { get; set; }
    public int? ServerID { get; set; }
    public int? PackageID { get; set; }
}
