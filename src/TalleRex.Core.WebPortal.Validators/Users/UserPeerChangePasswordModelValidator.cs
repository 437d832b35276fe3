/*
 * Validates a peer's password change: the new password goes through the injected password
 * validator, and the confirmation must be non-empty and equal to it.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;
using System;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserPeerChangePasswordModelValidator : AbstractValidator<UserPeerChangePasswordModel>
{
    public UserPeerChangePasswordModelValidator(PasswordValidator passwordValidator, IStringLocalizer<UserPeerChangePasswordModelValidator> localize)
    {
        if (localize == null)
            throw new ArgumentNullException(nameof(localize));
        // Custom adds no failure. It comes first in the chain, so "UserId" holds OwnerId in the
        // root context before the password validator runs.
        RuleFor(user => user.Password).Custom((_, context) =>
        {
            context.RootContextData["UserId"] = context.InstanceToValidate.OwnerId;
        }).SetValidator(passwordValidator);

        RuleFor(user => user.PasswordConfirmation)
                    .NotEmpty()
                    .Equal(user => user.Password)
                    .WithMessage(localize["Message.BothIdentical"]);
    }
}
