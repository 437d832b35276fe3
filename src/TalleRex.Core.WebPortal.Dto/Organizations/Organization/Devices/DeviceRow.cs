using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

using System;

/// <summary>
/// One row of the device table, a flatter summary than DeviceInfoUi.
/// </summary>
public class DeviceRow
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int PackageId { get; set; }
    public string UserName { get; set; }
    public string Name { get; set; }
    public Guid Guid { get; set; }
    public string FriendlyName { get; set; }
    public string CurrentUser { get; set; }
    public DeviceConnectStatusUi ConnectStatus { get; set; }
    public string OperatingSystem { get; set; }
    public string SettingName { get; set; }
    public string AgentVersion { get; set; }
    public string AntivirusStatus { get; set; }
    public DeviceStatusUi UpdatesStatus { get; set; }
    public SlaBreachReasonUi SlaBreachReason { get; set; }
    public FirewallStatusUi FirewallStatus { get; set; }
    /// <summary>
    /// Per-disk info used for the disk columns of the row.
    /// </summary>
    public DiskInfo[] LogicalDisks { get; set; }
    public bool? ScreenConnectIntegrationEnabled { get; set; }
    public string ScreenConnectId { get; set; }
    public bool? AzureAdJoined { get; set; }
    public bool AdSyncEnabled { get; set; }
    public bool VeeamEnabled { get; set; }
    /// <summary>
    /// Null when no Veeam connection has been tried yet.
    /// </summary>
    public bool? VeeamLastConnectResult { get; set; }
    public string VeeamLastConnectMessage { get; set; }
    public AppUi[] Applications { get; set; }
    public string[] UnsignedDrivers { get; set; }
    public DateTime LastHeartbeat { get; set; }
    public bool DeviceUserIsAzureAd { get; set; }
    public int? OrganizationLocationId { get; set; }
    public IntuneCompliantStatusUi IntuneCompliantStatus { get; set; }
    public string OrganizationLocationName { get; set; }
    public LoadedUserUi[] LoadedUsers { get; set; }
    public int? AssetId { get; set; }
    public string AssetName { get; set; }


    // ========== Device Level Azure AD Migration ==========
    public AzureAdMigrationStatusUi AzureAdMigrationStatus { get; set; }
    public string AzureAdMigrationStatusDescription { get; set; }
    /// <summary>
    /// Surfaced through for the row view ( like Azure Ad Migration) 
    /// </summary>
    public DexBandUi? DexBand { get; set; }
    public int? DexScoreOverall { get; set; }
    /// <summary>
    /// Primary reason for the staRUS, reason definitions are in devicestats.dex reasons
    /// </summary>
    public DexReasonUi? DexReasons { get; set; }

    /// <summary>
    /// Primary user UPN sourced from the latest device inventory collection
    /// </summary>
    public string PrimaryUserPrincipalName { get; set; }

    // ========== Cloud Update ==========
    public CloudUpdateReadinessUi CloudUpdateReadiness { get; set; }
    public CloudUpdateReadinessReasonsUi CloudUpdateReadinessReasons { get; set; }
    public DateTime? CloudUpdateReadinessEvaluatedUtc { get; set; }

    // ========== Cloud Update Mode ==========

    /// <summary>
    /// The mode the agent reports the device is currently running in (Classic, Intune, or null if the
    /// device has not reported a state yet).
    /// </summary>
    public CloudUpdateModeEnumUi? ActualCloudUpdateMode { get; set; }

    /// <summary>
    /// The raw stored intent: the highest-precedence positive signal across device override,
    /// update ring membership, strict Autopatch membership, and the org global default. Independent
    /// of the per-device Entra branch; used as an input to readiness and group-assignment gating.
    /// </summary>
    public CloudUpdateModeEnumUi? IntendedCloudUpdateMode { get; set; }

    /// <summary>
    /// The targeting branch the GetAvailableUpdateModeRpc endpoint routes the device to, derived from
    /// the effective cloud update mode and whether the linked Intune device has Entra registration.
    /// Null when the device has no linked Azure AD device to evaluate against.
    /// </summary>
    public CloudUpdateModeEnumUi? EffectiveCloudUpdateMode { get; set; }

    /// <summary>
    /// Set directly on the row, whereas DeviceInfoUi reads these from the agent system info.
    /// </summary>
    public CloudUpdateTransitionStatusUi? CloudUpdateTransitionStatus { get; set; }
    public string CloudUpdateTransitionError { get; set; }

    /// <summary>Mirror of the same propert on <see cref="DeviceInfoUi"/>.</summary>
    public DateTime? IntuneLastSyncUtc { get; set; }

    /// <summary>
    /// Builds a <see cref="CloudUpdateStatusUi"/> from the individual properties on this row.
    /// </summary>
    public CloudUpdateStatusUi GetCloudUpdateStatus() => new CloudUpdateStatusUi
    {
        IntendedMode              = IntendedCloudUpdateMode,
        EffectiveMode             = EffectiveCloudUpdateMode,
        ActualMode                = ActualCloudUpdateMode,
        TransitionStatus          = CloudUpdateTransitionStatus,
        TransitionError           = CloudUpdateTransitionError,
        Readiness                 = CloudUpdateReadiness,
        ReadinessReasons          = CloudUpdateReadinessReasons,
        IntuneLastSyncUtc         = IntuneLastSyncUtc,
        PrimaryUserPrincipalName  = PrimaryUserPrincipalName,
    };

    /// <summary>
    /// Null when the connection type is not known.
    /// </summary>
    public NetworkAdapterConnectionTypeEnumUi? ConnectionType { get; set; }
}
