using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey(nameof(PlanID), nameof(GroupID))]
[Table("HostingPlanResources")]
public class HostingPlanResourcesEntity
{
    [Key]
    public int PlanID { get; set; }

    [Key]
    public int GroupID { get; set; }

    public bool CalculateDiskSpace { get; set; }

    public bool CalculateBandwidth { get; set; }
}
