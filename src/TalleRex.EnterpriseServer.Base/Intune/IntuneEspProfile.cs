namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An Intune Enrollment Status Page profile (a row of IntuneEspProfile) with its per-organization copies.
/// </summary>
public class IntuneEspProfile
{
    public int Id { get; set; }
    public int? OrgItemId { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public bool ShowInstallationProgress { get; set; }
    public bool BlockDeviceSetupRetryByUser { get; set; }
    public bool AllowDeviceResetOnInstallFailure { get; set; }
    public bool AllowLogCollectionOnInstallFailure { get; set; }
    public string CustomErrorMessage { get; set; }
    public int InstallProgressTimeoutInMinutes { get; set; }
    public bool AllowDeviceUseOnInstallFailure { get; set; }
    public string SelectedMobileAppIds { get; set; }
    public bool AllowNonBlockingAppInstallation { get; set; }
    public bool InstallQualityUpdates { get; set; }
    public bool TrackInstallProgressForAutopilotOnly { get; set; }
    public bool DisableUserStatusTrackingAfterFirstUser { get; set; }
    public bool IsDefault { get; set; }
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public string[] AssignedDeviceTemplateNames { get; set; }
    public List<IntuneEspOrganizationProfile> IntuneEspOrganizationProfile { get; set; }
}
