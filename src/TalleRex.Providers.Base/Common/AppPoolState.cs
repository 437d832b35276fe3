namespace TalleRex.Providers.Base.Common;

/// <summary>
/// The run state of a site's application pool; Recycle asks for a recycle. Values match the
/// portal's AppPoolStatusUi.
/// </summary>
public enum AppPoolState
{
    Unknown = 0,
    Starting = 1,
    Started = 2,
    Stopping = 3,
    Stopped = 4,
    Recycle = 5
}
