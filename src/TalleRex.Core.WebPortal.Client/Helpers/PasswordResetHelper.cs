namespace TalleRex.Core.WebPortal.Client.Helpers;

/// <summary>
/// Written from its callers (the send-to control of user creation and the user role editor): where
/// a password-reset request goes.
/// </summary>
public static class PasswordResetHelper
{
    /// <summary>Email comes first: the radio list is sorted by value, and the default is e-mail.</summary>
    public enum SendToOptions
    {
        Email,
        Mobile
    }
}
