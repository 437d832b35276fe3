/*
 * Requires a password that passes the injected PasswordValidator, plus a confirmation that matches
 * it, with a localized message when they differ.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Validators.Shared;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Settings.Servers;

public class PasswordSettingsUiModelValidator : AbstractValidator<PasswordSettingsUi>
{
    public PasswordSettingsUiModelValidator(
        IStringLocalizer<PasswordSettingsUiModelValidator> loc,
        PasswordValidator passwordValidator
        )
    {
        RuleFor(m => m.Password)
            .NotNull()
            .NotEmpty()
            .SetValidator(passwordValidator);

        // The comparison runs when either field has text, so a set password with an empty
        // confirmation fails. When both are empty it is skipped, and only the Password rules
        // report.
        RuleFor(m => m.ConfirmPassword)
            .Equal(m => m.Password)
            .When(m => !string.IsNullOrEmpty(m.Password) || !string.IsNullOrEmpty(m.ConfirmPassword))
            .WithMessage(loc["ConfirmPasswordError"]);
    }
}
