/*
 * Extends the shared PasswordPolicy with the settings a policy screen edits: lockout, history,
 * password age, change notifications, reset codes, invite expiry and multi-factor options. Every
 * bool starts false and every int? starts null, so on a new instance all switches are off and all
 * limits are unset.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies
{
    public class PasswordPolicyExtendedUi : PasswordPolicy
    {
        public bool PolicyEnabled { get; set; }

        /// <summary>
        /// Each int? can be null whatever its matching flag says; for example,
        /// AccountLockoutEnabled may be true while AccountLockoutThreshold is still null.
        /// </summary>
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

        public string? MfaProvider { get; set; }

        public int? ResetCodeLifeSpan { get; set; }

        public int? PasswordMinAge { get; set; }

        public int? InviteExpiresAfterHours { get; set; }

        public bool OverrideSmsWhenUserHasMicrosoftMfa { get; set; }

        public int? AutoRenewDays { get; set; }

        public bool BreachLookupEnabled { get; set; }
    }
}
