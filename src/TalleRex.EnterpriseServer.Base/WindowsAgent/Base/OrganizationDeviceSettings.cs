using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: organization device settings.
/// </summary>
public class OrganizationDeviceSettings
{
    public int FleetDefaultId { get; set; }
    public int OrganizationUnitId { get; set; }
    public int Id { get; set; }
    public CloudUpdateSettings CloudUpdateSettings { get; set; }
    public int NumberOfDaysBeforeOrphaned { get; set; }
    public int LowSpaceAlert { get; set; }
    public bool ScreenConnectIntegrationEnabled { get; set; }
    public WindowsPatchManagement WindowsPatchManagement { get; set; }
    public bool CheckOSVersion { get; set; }
    public CloudUpdateModeEnum CloudUpdateTemplateMode { get; set; }
    public int MaxUploadSize { get; set; }
    public TrustedSite[] TrustedSites { get; set; }
    public string RemoteAppFolderName { get; set; }
    public string WsusServerUrl { get; set; }
}
