// Stand-in for the ScreenConnect host API: a session of the in-memory server of SCHostInterface.
namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>An access session on a ScreenConnect server.</summary>
public class SCHostSession
{
    private readonly SCHostInterface _host;

    internal SCHostSession(SCHostInterface host, string sessionId, string name, string[] groups)
    {
        _host = host;
        SessionID = sessionId;
        Name = name;
        Groups = groups;
    }

    public string SessionID { get; }

    public string Name { get; }

    internal string[] Groups { get; }

    public bool HostConnected { get; set; }

    public SCHostSessionDetails Details { get; } = new();

    /// <summary>Whether the server still has this session (false once ended, or for an id it never had).</summary>
    public bool Exists() => _host.Contains(this);

    /// <summary>
    /// A link that lets a host join the session for the given number of seconds; throws when the server has no such
    /// session.
    /// </summary>
    public string GetHostPass(int seconds)
    {
        if (!Exists())
        {
            throw new InvalidOperationException($"Session {SessionID} not found.");
        }

        var expires = DateTimeOffset.UtcNow.AddSeconds(seconds).ToUnixTimeSeconds();
        return $"{_host.Url}/Host#Access/All/{SessionID}/Join?HostPass={Guid.NewGuid():N}&Expires={expires}";
    }

    /// <summary>Ends the session: the server no longer lists it.</summary>
    public void EndSession() => _host.Remove(this);
}
