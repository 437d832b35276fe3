namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A Windows Autopilot device identity imported into Intune.
/// </summary>
public class AutopilotImportedDevice
{
    public string Id { get; set; }
    public string AssignedUserPrincipalName { get; set; }
    public AutopilotDeviceImportStatus DeviceImportStatus { get; set; }
    public string GroupTag { get; set; }
    public byte[] HardwareIdentifier { get; set; }
    public string ImportId { get; set; }
    public string SerialNumber { get; set; }
}
