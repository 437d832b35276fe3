using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The installed applications and the application updates the agent found.
/// </summary>
public class DeviceInfo_Software
{
    public List<DeviceInfo_App>? Apps { get; set; }
    public List<DeviceInfo_AppUpdateInfo>? AppUpdates { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
