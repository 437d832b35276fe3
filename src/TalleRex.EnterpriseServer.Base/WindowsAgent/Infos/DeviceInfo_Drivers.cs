using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The drivers section of the agent's report: each driver with whether it is signed.
/// </summary>
public class DeviceInfo_Drivers
{
    public List<DeviceInfo_Driver>? Drivers { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}

public class DeviceInfo_Driver
{
    public string? DeviceName { get; set; }
    public bool IsSigned { get; set; }
}
