/*
 * Places an app in a group, carrying both a RiskLevelUi value and a separate integer group risk
 * level.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class DeviceAppGroupMembershipUi
{
    public string AppName { get; set; }
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public RiskLevelUi RiskLevel { get; set; }
    public int GroupRiskLevel { get; set; }
}
