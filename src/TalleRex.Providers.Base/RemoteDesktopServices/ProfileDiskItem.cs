namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A folder or file of the user profile that a profile disk includes or excludes.
/// </summary>
public class ProfileDiskItem
{
    public string Path { get; set; }
    public ProfileDiskType Type { get; set; }
}
