/*
 * Dial plan. It holds an external access prefix and an ordered list of normalization rules.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class DialPlanUi : TeamsPolicyBase
    {
        public string Description { get; set; }

        public string ExternalAccessPrefix { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty list, so rules can be added right after construction.
        /// </summary>
        public List<NormalizationRuleUi> NormalizationRules { get; set; } = new List<NormalizationRuleUi>();
        public string TeamsUserPlanUserModel { get; set; }
    }
}
