/*
 * Validates a password change: the password must be non-empty, at least six characters and pass
 * the shared PasswordValidator, and the confirmation must be non-empty and equal to it.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserChangePasswordModelValidator : AbstractValidator<UserChangePasswordModelUi>
{
    public UserChangePasswordModelValidator(
        PasswordValidator passwordValidator,
        IStringLocalizer<PasswordValidator> localize)
    {
        RuleFor(user => user.Password).NotEmpty().MinimumLength(6).SetValidator(passwordValidator);

        RuleFor(user => user.PasswordConfirmation)
            .NotEmpty()
            .Equal(user => user.Password)
            .WithMessage(localize["Message.BothIdentical"]);
    }
}
