using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// The properties of a billing account that the partner's Azure plan lookup reads: its agreement type (e.g. MicrosoftPartnerAgreement) and status (e.g. Active).
/// </summary>
public class BillingAccountProperties
{
    [JsonProperty("agreementType")]
    public string AgreementType { get; set; }

    [JsonProperty("accountStatus")]
    public string AccountStatus { get; set; }
}
