/*
 * Emergency calling policy. Its notification group, dial-out number and mode are all kept as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class EmergencyCallingPolicyUi : TeamsPolicyBase
    {
        public string NotificationGroup { get; set; }
        public string NotificationDialOutNumber { get; set; }
        public string NotificationMode { get; set; }
        public string TeamsUserPlanUserModel { get; set; }
    }
}
