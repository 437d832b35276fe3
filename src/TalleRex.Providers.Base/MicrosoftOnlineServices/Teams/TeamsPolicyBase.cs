namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Fields shared by every Teams policy of a Teams user plan.
/// </summary>
public abstract class TeamsPolicyBase
{
    public int Id { get; set; }
    public int TeamsUserPlanId { get; set; }
    public TeamsUserPlan TeamsUserPlan { get; set; }
    public bool UseDefault { get; set; }
    public string OriginName { get; set; }
    public bool CanBeDefinedOnlyInsideOrg { get; set; }
    public string OrganizationModifyHash { get; set; }

    /// <summary>
    /// The policy's own name, its type's without the "Policy" suffix (e.g. "Calling"): the provider names a
    /// plan's copy of the policy on the service by the plan name followed by it ("Gold" + "Calling" gives
    /// "GoldCalling", as the provider's comments say), both when it creates the policy and when it grants it.
    /// Not stored: it follows from the type.
    /// </summary>
    public string Name => System.Text.RegularExpressions.Regex.Replace(GetType().Name, "Policy$", "");
}
