namespace TalleRex.Providers.Base.Intune.Configs.Microsoft365;

/// <summary>
/// Update channel of Microsoft 365 Apps; numbers match OfficeSuiteUpdateChannelUi.
/// </summary>
public enum OfficeSuiteUpdateChannel
{
    None = 0,
    Current = 1,
    Deferred = 2,
    FirstReleaseCurrent = 3,
    FirstReleaseDeferred = 4,
    MonthlyEnterprise = 5
}
