namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the actions of the devices table's action menu (Select is its
/// placeholder entry).
/// </summary>
public enum DeviceActionTypes
{
    Select,
    RepairSettings,
    RebootDevice,
    DeleteDevice,
    InstallUpdates,
    UpdateAgent,
    UnmapDrives,
    RemapDrives,
    ReinstallScreenConnect,
    SendLogs,
    ResetAIPSettings,
    ApplyLocalTemplate,
    OrganizationLocation,
    AddRemoteAccessUsers,
    RemoveRemoteAccessUsers,
    RunWindowsDiskCleaup,
    RunWingetUpdates,
    CreateAsset,
    LinkAsset,
    EnableAzureAdMigration,
    DisableAzureAdMigration,
    RemediateWindowsUpdate,
}
