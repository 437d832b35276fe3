namespace TalleRex.Providers.Base.OS;

/// <summary>
/// The operating system family a TalleRex server runs on (WebServer/HostPlatform answers with it).
/// </summary>
public enum Platforms
{
    Unknown = 0,
    Windows = 1,
    Linux = 2,
    Mac = 3
}
