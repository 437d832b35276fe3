using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The operating system the agent reports; other fields of the section are kept in <see cref="AdditionalData"/>.
/// </summary>
public class DeviceInfo_OS
{
    public string? Caption { get; set; }
    public string? Version { get; set; }
    public string? DisplayVersion { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
