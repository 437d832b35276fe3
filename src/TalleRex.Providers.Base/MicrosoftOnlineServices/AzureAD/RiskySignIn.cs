namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A risky sign-in as Graph's identityProtection/riskySignIns reports it; enum-like fields keep
/// Graph's text beside the member it names. FullJson holds the raw item when it was asked for.
/// </summary>
public class RiskySignIn
{
    public string RequestId { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public string UserDisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string UserId { get; set; }
    public string AppId { get; set; }
    public string AppDisplayName { get; set; }
    public string IpAddress { get; set; }
    public string ClientAppUsed { get; set; }
    public string CorrelationId { get; set; }
    public EnumParsedValueModel<RiskySignInConditionalAccessStatusEnum> ConditionalAccessStatus { get; set; }
    public bool IsInteractive { get; set; }
    public EnumParsedValueModel<RiskyUserRiskDetailEnum> RiskDetail { get; set; }
    public EnumParsedValueModel<RiskyUserRiskLevelEnum> RiskLevelAggregated { get; set; }
    public EnumParsedValueModel<RiskyUserRiskLevelEnum> RiskLevelDuringSignIn { get; set; }
    public EnumParsedValueModel<RiskyUserRiskStateEnum> RiskState { get; set; }
    public List<EnumParsedValueModel<RiskDetectionRiskEventTypeEnum>?> RiskEventTypes { get; set; }
    public string ResourceDisplayName { get; set; }
    public string ResourceId { get; set; }
    public RiskySignInStatus Status { get; set; }
    public RiskySignInDeviceDetail DeviceDetail { get; set; }
    public RiskySignInLocation Location { get; set; }
    public List<RiskySignInAppliedConditionalAccessPolicy> AppliedConditionalAccessPolicies { get; set; }
    public RiskySignInAuthenticationDetails[] AuthenticationDetails { get; set; }
    public string FullJson { get; set; }
}
