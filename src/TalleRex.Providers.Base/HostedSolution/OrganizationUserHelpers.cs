namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Helpers over <see cref="OrganizationUser"/>.
/// </summary>
public static class OrganizationUserHelpers
{
    /// <summary>
    /// The address a notification for the user (password reset, verification) goes to: the user's
    /// external email when set, so it reaches the user outside the organization's own mailbox, else the
    /// alternate email address, else the primary email address. Null for a null user or when none is set.
    /// </summary>
    public static string GetEmailForNotifications(OrganizationUser user)
    {
        if (user == null) return null;

        if (!string.IsNullOrWhiteSpace(user.ExternalEmail)) return user.ExternalEmail;
        if (!string.IsNullOrWhiteSpace(user.AlternateEmailAddress)) return user.AlternateEmailAddress;
        if (!string.IsNullOrWhiteSpace(user.PrimaryEmailAddress)) return user.PrimaryEmailAddress;

        return null;
    }
}
