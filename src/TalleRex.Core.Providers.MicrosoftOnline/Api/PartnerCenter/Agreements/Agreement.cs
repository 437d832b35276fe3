using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Agreements;

/// <summary>
/// A customer agreement (or an agreement template when read from the partner's agreement list).
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Agreement
{
    public string UserId { get; set; }
    public string Type { get; set; }
    public DateTime DateAgreed { get; set; }
    public string TemplateId { get; set; }
    public Guid? AttestationId { get; set; }
    public Contact PrimaryContact { get; set; }
}
