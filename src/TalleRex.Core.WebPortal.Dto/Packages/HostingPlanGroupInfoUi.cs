/*
 * Describes one resource group attached to a plan, with its enabled state, calculation flags and
 * display order, but no quota values.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanGroupInfoUi
{
    public bool CalculateBandwidth { get; set; }
    public bool CalculateDiskSpace { get; set; }
    public bool Enabled { get; set; }
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public int GroupOrder { get; set; }
}
