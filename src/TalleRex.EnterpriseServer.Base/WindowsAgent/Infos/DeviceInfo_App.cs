using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// Windows agent: device info_app.
/// </summary>
public class DeviceInfo_App
{
    /// <summary>
    /// The fields the agent reports for it, kept as they came (no caller reads them by name yet).
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
