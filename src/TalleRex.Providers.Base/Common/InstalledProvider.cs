namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A provider that a server found installed: its assembly-qualified type name and its default settings.
/// </summary>
public class InstalledProvider
{
    public string Provider { get; set; }
    public SettingPair[] DefaultSettings { get; set; }
}
