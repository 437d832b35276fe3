/*
 * Collects virtualization service settings as flat strings and flags, covering storage paths,
 * clustering, external, management and private networks, replicas, a port profile and the
 * provider.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;

public class HyperVSettingsUi
{
    public string ServerName { get; set; }
    public string RootFolder { get; set; }
    public string OsTemplatesPath { get; set; }
    public bool HighlyAvailable { get; set; }
    public string Cluster { get; set; }
    public bool UseStorageSpaces { get; set; }
    public string ExportedVpsPath { get; set; }
    /// <summary>
    /// External network group: the network id, two name servers, and whether external IPs are
    /// assigned automatically.
    /// </summary>
    public string ExternalNetworkId { get; set; }
    public string ExternalPreferredNameServer { get; set; }
    public string ExternalAlternateNameServer { get; set; }
    public bool AutoAssignExternalIP { get; set; }
    public string ManagementNetworkId { get; set; }
    public string ManagementNicConfig { get; set; }
    public string ManagementPreferredNameServer { get; set; }
    public string ManagementAlternateNameServer { get; set; }
    /// <summary>
    /// Private network addressing is kept as plain text, so the format, IP, mask and gateway are
    /// not parsed here.
    /// </summary>
    public string PrivateNetworkFormat { get; set; }
    public string PrivateIPAddress { get; set; }
    public string PrivateSubnetMask { get; set; }
    public string PrivateDefaultGateway { get; set; }
    public string PrivatePreferredNameServer { get; set; }
    public string PrivateAlternateNameServer { get; set; }

    /// <summary>
    /// All four replica settings are strings, the mode included.
    /// </summary>
    public string ReplicaMode { get; set; }
    public string ReplicaServerPath { get; set; }
    public string ReplicaServerId { get; set; }
    public string ReplicaServerThumbprint { get; set; }

    public string PortProfileId { get; set; }

    /// <summary>
    /// The Provider text sits beside the separate IsHyperVscvmm flag.
    /// </summary>
    public string Provider { get; set; }
    public bool IsHyperVscvmm { get; set; }
}
