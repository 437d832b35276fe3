/*
 * Requires a username. When the existing password is not kept, it also requires a password of at
 * least eight characters with a digit and an uppercase ASCII letter, each failure with its own
 * localized message.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class StatsUserValidator : AbstractValidator<StatsUserUi>
{
    private const int MinPasswordLength = 8;

    public StatsUserValidator(IStringLocalizer<StatsUserValidator> localize)
    {
        RuleFor(user => user.Username)
            .NotEmpty()
            .WithMessage(localize["UsernameEmptyError"]);

        When(user => !user.UseExistingPassword, () =>
        {
            RuleFor(user => user.Password).NotEmpty()
                .WithMessage(localize["PasswordEmptyError"])
                .MinimumLength(MinPasswordLength)
                .WithMessage(localize["PasswordLengthError"])
                .Matches("[0-9]")
                .WithMessage(localize["PasswordContainsNumberError"])
                .Matches("[A-Z]")
                .WithMessage(localize["PasswordContainsUppercaseError"]);
        });
    }
}
