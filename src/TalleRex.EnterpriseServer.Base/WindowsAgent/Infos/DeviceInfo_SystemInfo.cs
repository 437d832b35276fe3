using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The system section of the agent's report (the WebPortal Dto's SystemInfoUi is its twin). Sections that this
/// model does not name are kept in <see cref="AdditionalData"/>.
/// </summary>
public class DeviceInfo_SystemInfo
{
    public DeviceInfo_OS? OS { get; set; }
    public DeviceInfo_Motherboard? Motherboard { get; set; }
    public DeviceInfo_Software? Software { get; set; }
    public DeviceInfo_Ip? Ip { get; set; }
    /// <summary>
    /// The remote-support (ScreenConnect) session id of the device.
    /// </summary>
    public string? ScreenConnectID { get; set; }
    public string? AgentVersion { get; set; }
    public DeviceInfo_System? System { get; set; }
    public DeviceInfo_Drivers? Drivers { get; set; }
    public DeviceInfo_Antivirus? Antivirus { get; set; }
    public DeviceInfo_Firewall? Firewall { get; set; }
    public DeviceInfo_DisksLogical? DisksLogical { get; set; }
    public DeviceInfo_WsusServer? WsusServer { get; set; }
    public DeviceInfo_WindowsUpdateHealth? WindowsUpdateHealth { get; set; }
    public DeviceInfo_Updates? Updates { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
