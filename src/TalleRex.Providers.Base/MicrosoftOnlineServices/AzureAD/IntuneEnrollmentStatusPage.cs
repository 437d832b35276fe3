namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Intune enrollment status page (Windows 10 enrollment completion page configuration).
/// Unset Graph flags are read as false and an unset timeout as 60 minutes.
/// </summary>
public class IntuneEnrollmentStatusPage
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public bool ShowInstallationProgress { get; set; }
    public bool BlockDeviceSetupRetryByUser { get; set; }
    public bool AllowDeviceResetOnInstallFailure { get; set; }
    public bool AllowLogCollectionOnInstallFailure { get; set; }
    public string CustomErrorMessage { get; set; }
    public int InstallProgressTimeoutInMinutes { get; set; }
    public bool AllowDeviceUseOnInstallFailure { get; set; }
    public string[] SelectedMobileAppIds { get; set; }
    public bool AllowNonBlockingAppInstallation { get; set; }
    public bool InstallQualityUpdates { get; set; }
    public bool TrackInstallProgressForAutopilotOnly { get; set; }
    public bool DisableUserStatusTrackingAfterFirstUser { get; set; }
    public IntuneEnrollmentStatusPageAssignment[] Assignments { get; set; }
}
