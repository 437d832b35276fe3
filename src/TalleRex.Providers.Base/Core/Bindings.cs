namespace TalleRex.Providers.Base.Core;

/// <summary>
/// The service bindings (transports and encodings) a TalleRex server can offer.
/// </summary>
/// <remarks>
/// Bit values are chosen so that the masks the code writes (TalleRex.Base.OS.Server and
/// TalleRex.Base.Core.Web.Services) say what the member names mean:
/// all bindings are the 24 bits 0xFFFFFF; .NET (Core) serves bits 2-7 and 23 (0x8000FC: the plain
/// HTTP/HTTPS, JSON and Web API endpoints and the test endpoint); .NET Framework serves those plus
/// the WCF, TCP, named-pipe, encrypted and Web API 2 bindings, bits 0 and 2-20 and 23 (0x9FFFFD);
/// the .NET 4.0 mask (-7866371) removes bits 1, 11, 19-22, the bindings that need .NET 4.5
/// (Web API 2, Http2/Https2 = NetHttp(s)Binding). Bit 1 and bits 21-22 (stream and classic
/// ASP.NET endpoints) are in no runtime mask: retired. WindowsAuthentication is an authentication
/// mode rather than a transport and lies outside the 24 binding bits, so no mask offers it, as
/// Services.PermanentDisabledBindings says.
/// </remarks>
[Flags]
public enum Bindings
{
    None = 0,
    Default = 1 << 0,
    UnsafeStreamBinding = 1 << 1,
    Http = 1 << 2,
    Https = 1 << 3,
    JsonBinding = 1 << 4,
    WebApi = 1 << 5,
    UnsafeHttpBinding = 1 << 6,
    UnsafeHttpsBinding = 1 << 7,
    DefaultWCF = 1 << 8,
    UnsafeWCFHttpBinding = 1 << 9,
    UnsafeWCFHttpsBinding = 1 << 10,
    WebApi2 = 1 << 11,
    Tcp_NetMessage = 1 << 12,
    Tcp_NetMessageSymmetricKeyEnforced = 1 << 13,
    Pipe_NetMessage = 1 << 14,
    Pipe_NetSymmetricKeyEncrypted = 1 << 15,
    SymmetricEncryptedBinding = 1 << 16,
    WCFSymmetricBinding = 1 << 17,
    WSEncryptedBinding = 1 << 18,
    Http2 = 1 << 19,
    Https2 = 1 << 20,
    AspNet = 1 << 21,
    UnsafeAspNet = 1 << 22,
    UseTestHttp = 1 << 23,
    WindowsAuthentication = 1 << 24,

    /// <summary>Any of the WCF bindings.</summary>
    WcfBinding = Default | DefaultWCF | UnsafeWCFHttpBinding | UnsafeWCFHttpsBinding | Tcp_NetMessage
        | Tcp_NetMessageSymmetricKeyEnforced | Pipe_NetMessage | Pipe_NetSymmetricKeyEncrypted
        | WCFSymmetricBinding | Http2 | Https2
}
