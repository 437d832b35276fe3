namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user that Entra ID Protection flags as risky (Graph's riskyUsers); FullJson holds the raw item when
/// it was asked for.
/// </summary>
public class RiskyUserModel
{
    public string Id { get; set; }
    public bool IsDeleted { get; set; }
    public bool IsProcessing { get; set; }
    public DateTime RiskLastUpdatedDateTime { get; set; }
    public EnumParsedValueModel<RiskyUserRiskLevelEnum> RiskLevel { get; set; }
    public EnumParsedValueModel<RiskyUserRiskStateEnum> RiskState { get; set; }
    public EnumParsedValueModel<RiskyUserRiskDetailEnum> RiskDetail { get; set; }
    public string UserDisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string FullJson { get; set; }
}
