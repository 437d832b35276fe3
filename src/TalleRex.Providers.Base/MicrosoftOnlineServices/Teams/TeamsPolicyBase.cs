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
}
