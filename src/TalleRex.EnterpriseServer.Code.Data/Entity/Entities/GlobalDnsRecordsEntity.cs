using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("GlobalDnsRecords")]
public class GlobalDnsRecordsEntity
{
    [Key]
    public int RecordID { get; set; }
}
