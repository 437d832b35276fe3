namespace TalleRex.Providers.Base.Common;

/// <summary>
/// The run state of a web site; the portal maps it by value onto its WebsiteStatus enum.
/// </summary>
public enum ServerState
{
    Unknown = 0,
    Starting = 1,
    Started = 2,
    Stopping = 3,
    Stopped = 4,
    Pausing = 5,
    Paused = 6,
    Continuing = 7
}
