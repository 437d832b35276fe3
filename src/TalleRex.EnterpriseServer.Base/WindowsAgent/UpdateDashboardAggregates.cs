namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the device counts of the Windows update dashboard per axis (feature, quality, overall and
/// cloud-update readiness), and the distinct OS editions, display versions and locations to filter by.
/// </summary>
public class UpdateDashboardAggregates
{
    public int TotalDevices { get; set; }
    public int FeatureCurrent { get; set; }
    public int FeatureExposed { get; set; }
    public int FeatureCritical { get; set; }
    public int FeatureUnknown { get; set; }
    public int QualityCurrent { get; set; }
    public int QualityExposed { get; set; }
    public int QualityCritical { get; set; }
    public int QualityUnknown { get; set; }
    public int OverallCritical { get; set; }
    public int OverallExposed { get; set; }
    public int OverallCurrent { get; set; }
    public int OverallUnknown { get; set; }
    public int CloudUpdateNotEvaluated { get; set; }
    public int CloudUpdateNotReady { get; set; }
    public int CloudUpdateReadyForWufb { get; set; }
    public int CloudUpdateReadyForWufbAndAutopatch { get; set; }
    public int CloudUpdateNotEntraJoined { get; set; }
    public int CloudUpdateNotIntuneEnrolled { get; set; }
    public int CloudUpdateUnsupportedOsBuild { get; set; }
    public int CloudUpdateGpoManaged { get; set; }
    public int CloudUpdateNoQualifyingLicense { get; set; }
    public int CloudUpdateNoResolvableUser { get; set; }
    public int CloudUpdateTransitionPending { get; set; }
    public int CloudUpdateTransitionCompleted { get; set; }
    public int CloudUpdateTransitionError { get; set; }
    public string[] OsEditionOptions { get; set; }
    public string[] OsDisplayVersionOptions { get; set; }
    public string[] LocationOptions { get; set; }
}
