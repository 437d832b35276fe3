namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A password policy as the settings store it: the rules a new password must meet plus
/// lockout, history, expiry, notification and MFA settings, and the password being checked.
/// </summary>
public class UserPasswordPolicyExtended : UserPasswordPolicy
{
    public bool PolicyEnabled { get; set; }
    public int? AccountLockoutThreshold { get; set; }
    public int? EnforcePasswordHistory { get; set; }
    public int? AccountLockoutDuration { get; set; }
    public int? AccountLockoutResetCounterAfter { get; set; }
    public bool AccountLockoutEnabled { get; set; }
    public bool PasswordComplexityEnabled { get; set; }
    public int? PasswodMaxAge { get; set; }
    public bool PasswordChangeNotificationEnabled { get; set; }
    public int? PasswordNotificationDays { get; set; }
    public int? PasswordNotificationDaysAfterExpiration { get; set; }
    public bool MfaRequired { get; set; }
    public string MfaProvider { get; set; }
    public int? ResetCodeLifeSpan { get; set; }
    public int? PasswordMinAge { get; set; }
    public int? InviteExpiresAfterHours { get; set; }
    public bool OverrideSmsWhenUserHasMicrosoftMfa { get; set; }
    public int? AutoRenewDays { get; set; }
    public bool BreachLookupEnabled { get; set; }
    public string Password { get; set; }
    public string PasswordConfirm { get; set; }
    public bool NotEqualToAccountName { get; set; }
    public int? PasswordExpireInDays { get; set; }
    public bool Expired { get; set; }
    public string OverrideCountryForSms { get; set; }
    public string OverrideCountryCodeForSms { get; set; }
}
