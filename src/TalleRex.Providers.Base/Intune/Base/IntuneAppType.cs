namespace TalleRex.Providers.Base.Intune.Base;

/// <summary>
/// The kind of an Intune app the portal deploys; None when its OData type is not known. The
/// values line up with the portal's IntuneAppTypeUi.
/// </summary>
public enum IntuneAppType
{
    None = 0,
    WinApp = 1,
    WinStore = 2,
    Win365 = 3,
    WinAppAutopilot = 4,
    WinAppAutopilotBeta = 5,
    PureviewInfoProtection = 6,
    Huntress = 7
}
