/*
 * Always checks the session limit, and checks the Pwned DB connection string and the
 * reset-reminder count only when their enable flags permit.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex;

/// <summary>
/// Validates the portal's own policy form; the nested password policy is checked by the injected
/// validator on every call.
/// </summary>
public class TalleRexPolicyUiValidator : AbstractValidator<TalleRexPolicyUi>
{
    public TalleRexPolicyUiValidator(PasswordPolicyExtendedUiValidator passwordPolicyExtendedUiValidator)
    {
        RuleFor(model => model.SessionLimit)
            .GreaterThanOrEqualTo(0)
            .StringLength(1, 5);

        // All three conditions must hold: the check is enabled, the settings are not
        // platform-sourced, and the saved string is not being reused. If any one is false, the
        // check is skipped.
        RuleFor(model => model.PwnedDbConnectionString)
            .NotEmpty()
            .When(x => x.PwnedDbEnabled && x.Source != SettingsSource.platform && !x.UseExistingPwnedDbConnectionString);

        // The When covers both rules before it, so a disabled reminder limit goes unchecked. When
        // enabled, a value of 0 fails both NotEmpty and GreaterThan.
        RuleFor(model => model.MaximumNumberOfPasswordResetReminders)
            .NotEmpty()
            .GreaterThan(0)
            .When(x => x.MaximumNumberOfPasswordResetRemindersEnabled);

        RuleFor(model => model.PasswordPolicy)
            .SetValidator(passwordPolicyExtendedUiValidator);
    }
}
