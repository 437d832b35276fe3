using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// An action scheduled on a subscription (e.g. Cancel at TermEnd).
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class ScheduledAction
{
    public string ActionType { get; set; }
    public string ScheduleType { get; set; }
}
