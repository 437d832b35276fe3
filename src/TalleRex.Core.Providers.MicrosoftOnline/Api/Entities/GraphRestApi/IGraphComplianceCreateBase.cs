/*
 * Shared shape for Graph compliance objects being created. It maps the rule actions, id and name
 * onto the scheduledActionsForRule, id and displayName JSON fields.
 */
using System;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public interface IGraphComplianceCreateBase
    {
        [JsonProperty("scheduledActionsForRule")]
        ScheduledActionsForRule[] Actions { get; set; }
        [JsonProperty("id")]
        Guid Id { get; set; }
        [JsonProperty("displayName")]
        string Name { get; set; }
    }
}
