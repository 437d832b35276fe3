namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An organization's password policy: length, complexity, age, history, lockout and notification settings.
/// </summary>
public class OrganizationPasswordSettings
{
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
    public int? PasswordBreachTolerance { get; set; }
    public int UserPasswordHistory { get; set; }
    public string[] Properties { get; set; }
    public bool CodeResetFlag { get; set; }
}
