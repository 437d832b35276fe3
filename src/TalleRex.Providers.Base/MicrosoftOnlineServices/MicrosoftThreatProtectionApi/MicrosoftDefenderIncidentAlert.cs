using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// An alert of a Defender incident with the devices and entities (evidence) it names.
/// </summary>
public class MicrosoftDefenderIncidentAlert
{
    public string Title { get; set; }
    public string Description { get; set; }
    public long? InvestigationId { get; set; }
    public EnumParsedValueModel<MicrosoftDefenderIncidentAlertInvestigationStateEnum> InvestigationState { get; set; }
    public string Category { get; set; }
    public EnumParsedValueModel<MicrosoftDefenderIncidentAlertStatusEnum> Status { get; set; }
    public string ServiceSource { get; set; }
    public string DetectionSource { get; set; }
    public DateTime? FirstActivity { get; set; }
    public DateTime? LastActivity { get; set; }
    public List<MicrosoftDefenderIncidentAlertDevice> Devices { get; set; }
    public List<MicrosoftDefenderIncidentAlertEntity> Entities { get; set; }
}
