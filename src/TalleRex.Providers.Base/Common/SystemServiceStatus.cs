namespace TalleRex.Providers.Base.Common;

/// <summary>
/// State of an operating system service, also used as the state to change it to.
/// </summary>
public enum SystemServiceStatus
{
    Stopped,
    Started,
    Pause,
    Continue
}
