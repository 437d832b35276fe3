namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A RemoteApp program published in a Remote Desktop collection (or the full desktop).
/// </summary>
public class RemoteApplication
{
    public string Alias { get; set; }
    public string DisplayName { get; set; }
    public string FilePath { get; set; }
    public string FileVirtualPath { get; set; }
    public string[] UserGroups { get; set; } = [];
    public bool ShowInWebAccess { get; set; }
    public string RequiredCommandLine { get; set; }
    public CommandLineSettings CommandLineSettings { get; set; }
    public bool IsInCollection { get; set; }
    public bool IsFullDesktop { get; set; }
    public bool FullDesktopUseMultimoninor { get; set; }
}
