using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderMachine")]
public class AzureDefenderMachineEntity
{
    [Key]
    public int Id { get; set; }

    public int? DeviceId { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("AzureDefenderMachine")]
    public virtual DeviceEntity? Device { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("AzureDefenderMachine")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; } = null!;
}
