using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// The agent's report on its device, as stored (JSON) in the device's Info. Parts that this model does not name
/// are kept in <see cref="AdditionalData"/>, so reading and writing a report back keeps the whole of it.
/// </summary>
public class AgentInfo
{
    public DeviceInfo_SystemInfo? SystemInfo { get; set; }
    public LocalUsersInfo? LocalUsersInfo { get; set; }
    public string? AgentVersion { get; set; }

    /// <summary>The agent's version: the report's own, else its system section's (as the Enterprise Server reads it).</summary>
    public string? GetAgentVersion() => string.IsNullOrEmpty(AgentVersion) ? SystemInfo?.AgentVersion : AgentVersion;

    /// <summary>Whether the firewall guards every network profile (domain, home/work, public); null without the section.</summary>
    public bool? GetIsFirewallOptimal() => SystemInfo?.Firewall is { } f
        ? f.IsDomainNetworksEnabled && f.IsHomeOrWorkNetworksEnabled && f.IsPublicNetworksEnabled
        : null;

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
