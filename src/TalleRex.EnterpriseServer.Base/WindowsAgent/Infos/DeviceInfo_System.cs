using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The computer system section of the agent's report (the Dto's SystemUi is its twin): the reboot the device waits
/// for, and whether it is joined to Entra (Azure AD).
/// </summary>
public class DeviceInfo_System
{
    public string? PendingReboot { get; set; }
    public bool AzureAdJoined { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
