namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: a device's state on the Windows update dashboard (the WebPortal server's dashboard
/// controller filters by it and reads it back for the feature and quality axes; the members are the
/// ones it names).
/// </summary>
public enum WindowsUpdateDashboardStatus
{
    Unknown,
    FeatureCurrent,
    FeatureExposed,
    FeatureCritical,
}
