using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// Windows agent: local users info.
/// </summary>
public class LocalUsersInfo
{
    /// <summary>
    /// The fields the agent reports for it, kept as they came (no caller reads them by name yet).
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
