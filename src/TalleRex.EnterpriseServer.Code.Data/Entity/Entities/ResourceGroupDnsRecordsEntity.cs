using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ResourceGroupDnsRecords")]
public class ResourceGroupDnsRecordsEntity
{
    [Key]
    public int RecordID { get; set; }
}
