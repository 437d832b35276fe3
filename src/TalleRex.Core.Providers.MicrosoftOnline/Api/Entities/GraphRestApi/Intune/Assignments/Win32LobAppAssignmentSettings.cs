/*
 * Holds the per-assignment settings of a Win32 line-of-business app: its type, notifications,
 * delivery optimization priority and three settings blocks. Those three blocks are typed as
 * object, so they are not given a fixed shape here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class Win32LobAppAssignmentSettings
    {
        [JsonProperty("@odata.type")]
        public Win32LobAppAssignmentSettingsOdataType OdataType { get; set; }

        [JsonProperty("notifications")]
        public Notifications Notifications { get; set; }

        /// <summary>
        /// Because these three properties are typed as object, any JSON value passes through
        /// unchanged, and a null is written out as null.
        /// </summary>
        [JsonProperty("restartSettings")]
        public object RestartSettings { get; set; }

        [JsonProperty("installTimeSettings")]
        public object InstallTimeSettings { get; set; }

        [JsonProperty("deliveryOptimizationPriority")]
        public DeliveryOptimizationPriority DeliveryOptimizationPriority { get; set; }

        [JsonProperty("autoUpdateSettings")]
        public object AutoUpdateSettings { get; set; }
    }
}
