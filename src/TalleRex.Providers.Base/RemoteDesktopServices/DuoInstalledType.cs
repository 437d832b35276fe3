namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// On how many of a collection's servers Duo is installed: none, some or all.
/// </summary>
public enum DuoInstalledType
{
    None = 0,
    Some = 1,
    All = 2
}
