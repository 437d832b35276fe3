/*
 * Validates a peer user being created. Username and email are always checked, the password fields
 * only when no invitation is sent, and the configurable-fields validator adds its own
 * requirements. PreValidate stores OwnerId as "UserId" in the root context data before any rule
 * runs.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Extensions;
using TalleRex.Core.WebPortal.Validators.Shared;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserPeerCreationModelValidator : AbstractValidator<UserPeerCreationModel>
{
    protected override bool PreValidate(ValidationContext<UserPeerCreationModel> context, FluentValidation.Results.ValidationResult result)
    {
        context.RootContextData["UserId"] = context.InstanceToValidate.OwnerId;
        return base.PreValidate(context, result);
    }

    public UserPeerCreationModelValidator(PasswordValidator passwordValidator, IStringLocalizer<PasswordValidator> localize, ISystemController systemController)
    {
        RuleFor(user => user.Username)
            .NotEmpty().Length(3, 20)
            .Matches("^(?![_.@-])(?!.*[_.@-]{2})[a-zA-Z0-9._@-]+(?<![_.@-])$");

        // When SendIntitation is true, both password rules are skipped. This When covers NotEmpty
        // and the password validator alike, so an empty password is then accepted.
        RuleFor(user => user.Password)
            .NotEmpty().SetValidator(passwordValidator)
            .When(user => !user.SendIntitation);
        RuleFor(user => user.PasswordConfirmation)
                    .NotEmpty()
                    .Equal(user => user.Password)
                    .When(user => !user.SendIntitation)
                    .WithMessage(localize["Message.BothIdentical"]);


        RuleFor(user => user.Email)
            .NotEmpty()
            .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
            .WithMessage(ErrorMessages.EmailIncorrectFormat);

        Include(new PeerConfigurableFieldsForMandatoryInformationModelValidator(systemController));
    }
}
