/*
 * Caller ID policy. It starts with incoming caller ID blocking off and the substitute type set to
 * Service.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class CallerIdPolicyUi : TeamsPolicyBase
    {
        public bool BlockIncomingPstnCallerID { get; set; } = false;

        public bool EnableUserOverride { get; set; }

        /// <summary>
        /// Nullable, but it starts as Service, so it is null only if a caller sets it so.
        /// </summary>
        public CallingIDSubstituteTypeUi? CallingIDSubstitute { get; set; } = CallingIDSubstituteTypeUi.Service;

        public string ServiceNumber { get; set; } = "15555550123";
        public string TeamsUserPlanUserModel { get; set; }
    }
}
