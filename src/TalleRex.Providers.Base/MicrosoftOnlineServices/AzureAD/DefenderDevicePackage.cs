namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One device with its exposed critical software and the baseline issues it misses; the flags say whether
/// any of them (with a real id) was found and whether the device has an alert not resolved yet.
/// </summary>
public class DefenderDevicePackage
{
    public DefenderMachineDetail MachineDetails { get; set; }
    public List<DefenderExposedSoftware> ExposedCriticalSoftware { get; set; } = new();
    public bool SecurityCriticalUpdateAvailable { get; set; }
    public List<DefenderKnownIssue> SecurityBaselineMissingDevice { get; set; } = new();
    public bool SecurityBaselineMissing { get; set; }
    public bool HasActiveAlerts { get; set; }
}
