namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// A device's Intune compliance as stored with the device (DeviceEntity.IntuneCompliantStatus).
/// </summary>
public enum IntuneCompliantStatus
{
    NotAvailable = 0,
    Compliant = 1,
    NotCompliant = 2
}
