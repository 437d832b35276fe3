using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The antivirus section of the agent's report: the status text of the device's antivirus.
/// </summary>
public class DeviceInfo_Antivirus
{
    public string? Status { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
