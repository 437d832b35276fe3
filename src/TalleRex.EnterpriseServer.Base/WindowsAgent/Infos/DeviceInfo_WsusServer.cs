using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The update server (WSUS) section of the agent's report: whether the device takes its updates from one, and its URL.
/// </summary>
public class DeviceInfo_WsusServer
{
    public bool IsWsusServerUsed { get; set; }
    public string? WsusServerUrl { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
