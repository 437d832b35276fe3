namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A risk detection of Entra ID Protection (Graph's riskDetections); FullJson holds the raw item when it
/// was asked for.
/// </summary>
public class RiskDetection
{
    public string Id { get; set; }
    public string RequestId { get; set; }
    public string CorrelationId { get; set; }
    public EnumParsedValueModel<RiskDetectionRiskEventTypeEnum> RiskEventType { get; set; }
    public EnumParsedValueModel<RiskyUserRiskStateEnum> RiskState { get; set; }
    public EnumParsedValueModel<RiskyUserRiskLevelEnum> RiskLevel { get; set; }
    public EnumParsedValueModel<RiskyUserRiskDetailEnum> RiskDetail { get; set; }
    public string Source { get; set; }
    public EnumParsedValueModel<RiskDetectionTimingTypeEnum> DetectionTimingType { get; set; }
    public EnumParsedValueModel<RiskDetectionActivityEnum> Activity { get; set; }
    public EnumParsedValueModel<RiskDetectionTokenIssuerTypeEnum> TokenIssuerType { get; set; }
    public string IpAddress { get; set; }
    public DateTime ActivityDateTime { get; set; }
    public DateTime DetectedDateTime { get; set; }
    public DateTime? LastUpdatedDateTime { get; set; }
    public string UserId { get; set; }
    public string UserDisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string AdditionalInfo { get; set; }
    public RiskDetectionLocation Location { get; set; }
    public string FullJson { get; set; }
}
