namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// Whether a RemoteApp program accepts command-line arguments.
/// </summary>
public enum CommandLineSettings
{
    Allow,
    DoNotAllow,
    Require,
}
