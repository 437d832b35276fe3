namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

/// <summary>
/// Why a user role's Microsoft 365 settings cannot fully apply to the user (UserRoleMicrosoft365Warnings).
/// </summary>
public enum UserRoleWarningKind
{
    NotMicrosoft365User,
    SharePointWithoutLicense,
    MailboxWithoutLicense,
    LicenseNotAvailable
}
