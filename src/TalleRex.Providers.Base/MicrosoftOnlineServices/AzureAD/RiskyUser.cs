namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user Entra ID Protection flags as risky (Graph's riskyUsers), with levels, states and details parsed
/// to their enums (none when Graph sends a value they lack); RiskLastUpdatedDateTime is Graph's ISO 8601 text.
/// </summary>
public class RiskyUser
{
    public bool? AccountEnabled { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public bool IsDeleted { get; set; }
    public bool IsProcessing { get; set; }
    public RiskyUserRiskDetailEnum RiskDetail { get; set; }
    public string RiskLastUpdatedDateTime { get; set; }
    public RiskyUserRiskLevelEnum RiskLevel { get; set; }
    public RiskyUserRiskStateEnum RiskState { get; set; }
}
