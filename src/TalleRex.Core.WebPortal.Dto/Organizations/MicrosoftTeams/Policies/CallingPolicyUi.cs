/*
 * Calling policy. Most options are flags, but voicemail and busy-on-busy hold text values.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class CallingPolicyUi : TeamsPolicyBase
    {
        public bool AllowPrivateCalling { get; set; }
        public bool AllowCallForwardingToUser { get; set; }
        public bool AllowCallForwardingToPhone { get; set; }
        public string AllowVoicemail { get; set; }
        public bool AllowCallGroups { get; set; }
        public bool AllowDelegation { get; set; }
        public bool PreventTollBypass { get; set; }
        public string BusyOnBusyEnabledType { get; set; }
        public bool AllowWebPSTNCalling { get; set; }
        public string TeamsUserPlanUserModel { get; set; }
    }
}
