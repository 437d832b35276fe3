using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderMachineDeviceLastSeen")]
public class AzureDefenderMachineDeviceLastSeenEntity
{
    [Key]
    public int Id { get; set; }
}
