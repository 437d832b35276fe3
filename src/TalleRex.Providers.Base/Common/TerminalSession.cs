namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A remote desktop session open on a server.
/// </summary>
public class TerminalSession
{
    public int SessionId { get; set; }
    public string Username { get; set; }
    public string Status { get; set; }
}
