/*
 * Carries an organization's password policy to and from the UI: character-class counts, length
 * bounds, age limits, lockout values, history depth, notification days and on/off switches, with
 * the GlobalPolicy model alongside them.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;

public class OrganizationPasswordSettingsUi
{
    /// <summary>
    /// Counts and day values are plain ints with no range attributes, so nothing in this class
    /// checks, for example, that MinimumLength does not exceed MaximumLength.
    /// </summary>
    public int NumbersCount { get; set; }

    public int UppercaseLettersCount { get; set; }

    public bool PasswordComplexityEnabled { get; set; }

    public int ResetAccountLockoutCounterAfter { get; set; }

    public int AccountLockoutThreshold { get; set; }

    public int AccountLockoutDuration { get; set; }

    public bool LockoutSettingsEnabled { get; set; }

    public bool NotEqualedUserName { get; set; }

    public bool SendPasswordChangeNotification { get; set; }

    public int MinPasswordAge { get; set; }

    public int MaxPasswordAge { get; set; }

    public int AutoRenewDays { get; set; }

    public int NotificationDays { get; set; }

    public int NotificationDaysAfterExpiration { get; set; }

    public int EnforcePasswordHistory { get; set; }

    public int MaximumLength { get; set; }

    public int MinimumLength { get; set; }

    public bool Enabled { get; set; }

    public int SymbolsCount { get; set; }

    /// <summary>
    /// The only nullable number in the class, so an unset breach tolerance stays distinct from
    /// zero.
    /// </summary>
    public int? PasswordBreachTolerance { get; set; }

    /// <summary>
    /// Not initialized, so it is null unless the caller fills it.
    /// </summary>
    public PasswordPolicyExtendedUi GlobalPolicy { get; set; }
}
