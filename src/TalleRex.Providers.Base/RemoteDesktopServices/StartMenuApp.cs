namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A program of a session host's Start menu that can be published as a RemoteApp.
/// </summary>
public class StartMenuApp
{
    public string Alias { get; set; }
    public string DisplayName { get; set; }
    public string FilePath { get; set; }
}
