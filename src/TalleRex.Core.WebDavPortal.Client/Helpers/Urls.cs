/*
 * Route strings for client navigation, where composite constants are joined at compile time, so
 * changing Home or Login also changes every link built from it.
 */
namespace TalleRex.Core.WebDavPortal.Client.Helpers;

public static class Urls
{
    public const string Home = "/";
    public const string HomeApps = Home + "#apps";
    public const string NewTicketQueryParam = "newTicket";
    /// <summary>
    /// Evaluates to "/?newTicket=1".
    /// </summary>
    public const string HomeNewTicket = Home + "?" + NewTicketQueryParam + "=1";
    public const string AuthPasswordReset = "/account/password-reset";
    /// <summary>
    /// Using Login before its declaration is fine, because C# constants resolve regardless of their
    /// order in the class.
    /// </summary>
    public const string LoginPasswordSuccessfullyChanged = Login + "?passwordChanged=true";
    public const string PasswordResetSuccess = "/account/password-reset-success";
    public const string Login = "/auth/login";
    public const string AccountEdit = "/account/edit";
    public const string ChangePassword = "/account/change-password";
    public const string Apps = "/apps";
    public const string Storage = "/storage";
    public const string OfficeViewer = "/storage/office-viewer";
    public const string UserVerification = "/account/user-verification";
    public const string AppointmentThankYou = "/appointments/thank-you";

    public static string TicketDetail(int id) => $"/tickets/{id}";
}
