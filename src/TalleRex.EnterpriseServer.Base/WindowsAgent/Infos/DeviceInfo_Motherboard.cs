using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The device's motherboard as the agent reports it; other fields are kept in <see cref="AdditionalData"/>.
/// </summary>
public class DeviceInfo_Motherboard
{
    public string? Manufacturer { get; set; }
    public string? Model { get; set; }
    public string? Product { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
