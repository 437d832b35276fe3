namespace TalleRex.Providers.Base.Core;

/// <summary>
/// The TalleRex applications present in one process. A process holding several of them is
/// marked Combined as well (see TalleRex.Base.OS.Server.Type).
/// </summary>
[Flags]
public enum ServerTypes
{
    Unknown = 0,
    Server = 1,
    ServerEnterprise = 2,
    Portal = 4,
    WebDav = 8,
    Tests = 16,
    Setup = 32,
    Other = 64,
    Combined = 128,

    /// <summary>The web portal application.</summary>
    Web = Portal,

    /// <summary>A full distribution: server, enterprise server and portal in one process.</summary>
    CombinedFull = Server | ServerEnterprise | Portal | Combined
}
