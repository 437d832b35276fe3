namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// Whether a Remote Desktop collection publishes the full desktop, and with multiple monitors.
/// </summary>
public class RdsFullDesktopSettings
{
    public bool Enabled { get; set; }
    public bool UseMultimoninor { get; set; }
}
