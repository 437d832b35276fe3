using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Dial Plan of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class DialPlan : TeamsPolicyBase
{
    public string Description { get; set; }
    public string ExternalAccessPrefix { get; set; } = string.Empty;
    public List<NormalizationRule> NormalizationRules { get; set; } = new List<NormalizationRule>();
    public string TeamsUserPlanUserModel { get; set; }
}
