using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderMachineIp")]
public class AzureDefenderMachineIpEntity
{
    [Key]
    public int Id { get; set; }
}
