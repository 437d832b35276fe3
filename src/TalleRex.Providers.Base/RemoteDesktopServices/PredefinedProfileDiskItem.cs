namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// The standard profile folders a profile disk can store, as flags.
/// </summary>
[Flags]
public enum PredefinedProfileDiskItem
{
    None = 0,
    Contacts = 1 << 0,
    Desktop = 1 << 1,
    Documents = 1 << 2,
    Downloads = 1 << 3,
    Links = 1 << 4,
    Music = 1 << 5,
    Pictures = 1 << 6,
    RoamingUserProfileData = 1 << 7,
    UserRegistryData = 1 << 8,
    All = Contacts | Desktop | Documents | Downloads | Links | Music | Pictures | RoamingUserProfileData | UserRegistryData,
}
