namespace TalleRex.Providers.Base.OS;

/// <summary>
/// The .NET runtime a TalleRex server runs on.
/// </summary>
public enum Runtimes
{
    Unknown,
    NetFX,
    Mono,
    NetCore
}
