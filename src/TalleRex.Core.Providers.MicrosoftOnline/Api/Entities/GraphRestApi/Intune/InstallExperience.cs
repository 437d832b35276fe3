/*
 * Models the install experience of an Intune Win32 app: the run-as account, the maximum run time
 * in minutes and the restart behavior. It uses types from the shared WinApp configs namespace.
 */
using Newtonsoft.Json;
using TalleRex.Providers.Base.Intune.Configs.WinApp;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class InstallExperience
    {
        [JsonProperty("runAsAccount")]
        public RunAsAccount RunAsAccount { get; set; }
        [JsonProperty("maxRunTimeInMinutes")]
        public int MaxRunTimeInMinutes { get; set; }
        [JsonProperty("deviceRestartBehavior")]
        public DeviceRestartBehavior DeviceRestartBehavior { get; set; }
    }
}
