namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Entra ID conditional access policy of a tenant. Lists stay null when the policy does not set them.
/// </summary>
public class AadConditionalAccessPolicy
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public AadConditionalAccessPolicyState State { get; set; }
    public string GrantControlsOperator { get; set; }
    public List<AadConditionalAccessGrantControl> BuiltInControls { get; set; }
    public List<string> IncludeApplications { get; set; }
    public string[] IncludeUsers { get; set; }
    public List<string> IncludeGroups { get; set; }
    public List<string> ClientAppTypes { get; set; }
    public List<string> ExcludeUsers { get; set; }
    public AadConditionalAccessPolicyGuestsOrExternalUsers ExcludeGuestsOrExternalUsers { get; set; }
    public AadConditionalAccessPolicyRiskLevel[] ConditionUserRiskLevels { get; set; }
    public AadConditionalAccessPolicyRiskLevel[] ConditionSignInRiskLevels { get; set; }
}
