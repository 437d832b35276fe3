using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The Windows Update health section of the agent's report (the Dto's WindowsUpdateHealthUi is its twin); a Status of
/// "Error" says the device's Windows Update is broken.
/// </summary>
public class DeviceInfo_WindowsUpdateHealth
{
    public string? Status { get; set; }
    public string? LastError { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
