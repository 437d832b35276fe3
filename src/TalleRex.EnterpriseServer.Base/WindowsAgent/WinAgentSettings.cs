namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings.
/// </summary>
public class WinAgentSettings
{
    public WinAgentSettingsType? Type { get; set; }
    public string Name { get; set; }
    public int? ParentId { get; set; }
    public bool ParentIsNotNull { get; set; }
    public int? ItemId { get; set; }
    public IntuneAutoEnrollDeviceLocations IntuneAutoEnrollDeviceLocationsSelected { get; set; }
    public bool UseExistingScreenConnectPassword { get; set; }
    public bool UseExistingWarrantyInfoHpApiKey { get; set; }
    public bool UseExistingWarrantyInfoHpApiSecret { get; set; }
    public bool UseExistingGeolocationApiKey { get; set; }
    public bool UseExistingMicrosoftDefenderDeployKey { get; set; }
    public bool UseExistingPhishAlertOutlookPluginLicenseKey { get; set; }
    public string AutopatchDevicesGroupName { get; set; }
}
