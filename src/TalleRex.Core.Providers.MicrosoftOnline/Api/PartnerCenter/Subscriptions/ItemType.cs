using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// The kind of product a subscription is for (e.g. Software).
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ItemType
{
    public string DisplayName { get; set; }
}
