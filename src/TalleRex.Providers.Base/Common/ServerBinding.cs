namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A binding of a site on the server.
/// </summary>
public class ServerBinding
{
    public string Host { get; set; }
}
