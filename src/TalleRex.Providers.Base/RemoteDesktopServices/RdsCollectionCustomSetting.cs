namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// The value a Remote Desktop collection gives one RDP setting.
/// </summary>
public class RdsCollectionCustomSetting
{
    public RdpCollectionSetting RdpSetting { get; set; }
    public string Value { get; set; }
}
