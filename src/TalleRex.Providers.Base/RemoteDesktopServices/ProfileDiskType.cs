namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// Whether a profile disk item is a folder or a file.
/// </summary>
public enum ProfileDiskType
{
    Folder = 0,
    File,
}
