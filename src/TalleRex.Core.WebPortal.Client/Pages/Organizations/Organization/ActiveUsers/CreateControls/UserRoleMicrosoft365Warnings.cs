/*
 * Checks the user roles chosen for a new user against that user's Microsoft 365 setup and builds a
 * list of warnings for each role. Evaluate gets each role's flag set from Categories and skips
 * roles that have none. A user outside Microsoft 365 gets one warning per role that carries its
 * categories. Otherwise, a missing SharePoint or Exchange Online license and each unavailable
 * license offer give separate warnings.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

/// <summary>
/// Categories is set only on NotMicrosoft365User warnings, and LicenseName only on
/// LicenseNotAvailable ones.
/// </summary>
public sealed record UserRoleWarning(
    UserRoleWarningKind Kind,
    string RoleName,
    UserRoleMicrosoft365Category Categories = UserRoleMicrosoft365Category.None,
    string LicenseName = null);

public sealed record UserRoleWarningContext(
    bool IsMicrosoft365User,
    bool SharePointLicenseSelected,
    bool ExchangeOnlineLicenseSelected,
    ExchangeAccountType MailboxType,
    bool LicensesLoaded,
    IReadOnlyCollection<string> AvailableLicenses,
    IReadOnlyDictionary<string, string> LicenseNames);

public static class UserRoleMicrosoft365Warnings
{
    public static List<UserRoleWarning> Evaluate(
        IEnumerable<(string RoleName, UserRoleDefinitionUi Role)> roles,
        UserRoleWarningContext context)
    {
        var result = new List<UserRoleWarning>();

        foreach (var (roleName, role) in roles)
        {
            var categories = Categories(role);
            if (categories == UserRoleMicrosoft365Category.None)
            {
                continue;
            }

            // A user outside Microsoft 365 gets a single warning for the role and none of the
            // license checks below.
            if (!context.IsMicrosoft365User)
            {
                result.Add(new UserRoleWarning(
                    UserRoleWarningKind.NotMicrosoft365User,
                    roleName,
                    categories));
                continue;
            }

            if (categories.HasFlag(UserRoleMicrosoft365Category.SharePoint) && !context.SharePointLicenseSelected)
            {
                result.Add(new UserRoleWarning(UserRoleWarningKind.SharePointWithoutLicense, roleName));
            }

            // Shared, room and equipment mailboxes need no license, so they never raise a mailbox
            // warning.
            if (categories.HasFlag(UserRoleMicrosoft365Category.ExchangeOnline)
                && !context.ExchangeOnlineLicenseSelected
                && !NeedsNoLicense(context.MailboxType))
            {
                result.Add(new UserRoleWarning(UserRoleWarningKind.MailboxWithoutLicense, roleName));
            }

            // Skipped until licenses are loaded, so an empty AvailableLicenses before loading does
            // not flag every offer.
            if (context.LicensesLoaded)
            {
                // Blank offers are ignored, and offers that differ only in case are checked once,
                // so ["E3", "e3", " "] gives one check.
                foreach (var offerId in role.LicensesOffers
                             .Where(o => !string.IsNullOrWhiteSpace(o))
                             .Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    if (!context.AvailableLicenses.Contains(offerId, StringComparer.OrdinalIgnoreCase))
                    {
                        // Finds the display name without regard to case. When none matches,
                        // FirstOrDefault returns a default pair whose Value is null, and the offer
                        // ID is shown instead.
                        var licenseName = context.LicenseNames
                            .FirstOrDefault(l => l.Key.Equals(offerId, StringComparison.OrdinalIgnoreCase))
                            .Value;

                        result.Add(new UserRoleWarning(
                            UserRoleWarningKind.LicenseNotAvailable,
                            roleName,
                            LicenseName: string.IsNullOrWhiteSpace(licenseName) ? offerId : licenseName));
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Each non-empty list adds its flag, so one role can carry several categories at once.
    /// </summary>
    public static UserRoleMicrosoft365Category Categories(UserRoleDefinitionUi role)
    {
        var categories = UserRoleMicrosoft365Category.None;

        if (role.LicensesOffers.Length > 0)
        {
            categories |= UserRoleMicrosoft365Category.Licenses;
        }

        if (HasExchangeOnlineSettings(role))
        {
            categories |= UserRoleMicrosoft365Category.ExchangeOnline;
        }

        if (role.Microsoft365Groups.Length > 0)
        {
            categories |= UserRoleMicrosoft365Category.Microsoft365Groups;
        }

        if (role.SiteListPermissions.Count > 0)
        {
            categories |= UserRoleMicrosoft365Category.SharePoint;
        }

        return categories;
    }

    /// <summary>
    /// Any one setting is enough. Null IDs count as zero, so only positive IDs mark Exchange Online
    /// use.
    /// </summary>
    private static bool HasExchangeOnlineSettings(UserRoleDefinitionUi role)
        => role.MailboxType > 0
           || (role.DeclaimerId ?? 0) > 0
           || (role.EmailSignatureId ?? 0) > 0
           || (role.ReplySignatureId ?? 0) > 0
           || role.BlockLocalSignatures
           || role.ExcludeFromMfaCompliance
           || role.ExcludeFromMailboxLogonBlocking
           || role.FullAccessUsers.Length > 0
           || role.SendAsUsers.Length > 0
           || role.SendOnBehalfUsers.Length > 0;

    private static bool NeedsNoLicense(ExchangeAccountType mailboxType)
        => mailboxType is ExchangeAccountType.SharedMailbox
            or ExchangeAccountType.RoomMailbox
            or ExchangeAccountType.EquipmentMailbox;
}
