// Stand-in for the ScreenConnect host API: no ScreenConnect server is reached. The sessions of each server URL are
// kept in memory for the life of the process, so what one call builds or ends, the next one reads back.
using System.Text;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>A connection, as a host, to the ScreenConnect server at a URL.</summary>
public class SCHostInterface
{
    private static readonly Dictionary<string, List<SCHostSession>> Servers = new(StringComparer.OrdinalIgnoreCase);

    private readonly List<SCHostSession> _sessions;

    public SCHostInterface(string url, string login, string password)
    {
        Url = url.TrimEnd('/');
        lock (Servers)
        {
            if (!Servers.TryGetValue(Url, out _sessions))
            {
                Servers[Url] = _sessions = new List<SCHostSession>();
            }
        }
    }

    internal string Url { get; }

    /// <summary>The server's access categories: one per session group, each listing the sessions in it.</summary>
    public List<SCHostCategory> Access
    {
        get
        {
            lock (_sessions)
            {
                return _sessions
                    .SelectMany(session => session.Groups.Select(group => (group, session)))
                    .GroupBy(x => x.group)
                    .Select(g => new SCHostCategory { Sessions = g.Select(x => x.session).ToList() })
                    .ToList();
            }
        }
    }

    /// <summary>The session with this id; one whose <see cref="SCHostSession.Exists"/> is false if there is none.</summary>
    public SCHostSession GetHostSessionInfo(string sessionId)
    {
        lock (_sessions)
        {
            return _sessions.FirstOrDefault(x => x.SessionID.Equals(sessionId, StringComparison.OrdinalIgnoreCase))
                ?? new SCHostSession(this, sessionId, null, Array.Empty<string>());
        }
    }

    /// <summary>The sessions whose name contains the text, ignoring case.</summary>
    public List<SCHostSession> FindSessions(string text)
    {
        lock (_sessions)
        {
            return _sessions.Where(x => x.Name.Contains(text ?? "", StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    /// <summary>
    /// Builds the client installer of a new access session with this name in these groups. Here the session is made at
    /// once (a real server makes it when the installed client first connects), and the installer's bytes name the
    /// server and the session.
    /// </summary>
    public byte[] CreateAccessSessionMSI(string name, string[] groups)
    {
        var session = new SCHostSession(this, Guid.NewGuid().ToString(), name, groups ?? Array.Empty<string>());
        lock (_sessions)
        {
            _sessions.Add(session);
        }

        return Encoding.UTF8.GetBytes($"{Url}?SessionID={session.SessionID}&Name={Uri.EscapeDataString(name)}");
    }

    internal bool Contains(SCHostSession session)
    {
        lock (_sessions)
        {
            return _sessions.Contains(session);
        }
    }

    internal void Remove(SCHostSession session)
    {
        lock (_sessions)
        {
            _sessions.Remove(session);
        }
    }
}
