/*
 * Validates a new user. Username, password with its confirmation, and email are checked for every
 * role, and the remaining fields depend on the role. PreValidate runs before any rule and stores
 * OwnerId in the root context data under "UserId", so every rule in the run, the injected password
 * validator included, can read it.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Extensions;
using TalleRex.Core.WebPortal.Validators.Shared;
using Microsoft.Extensions.Localization;


namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserCreationModelValidator : AbstractValidator<UserCreationModel>
{
    protected override bool PreValidate(ValidationContext<UserCreationModel> context, FluentValidation.Results.ValidationResult result)
    {
        context.RootContextData["UserId"] = context.InstanceToValidate.OwnerId;
        return base.PreValidate(context, result);
    }

    public UserCreationModelValidator(PasswordValidator passwordValidator, IStringLocalizer<PasswordValidator> localize, ISystemController systemController)
    {
        // Username takes 3 to 20 characters from letters, digits and . _ @ -, may not start or end
        // with one of those four, and may not have two of them in a row: "john.doe" passes, while
        // "john..doe" and ".john" fail.
        RuleFor(user => user.Username)
            .NotEmpty().Length(3, 20)
            .Matches("^(?![_.@-])(?!.*[_.@-]{2})[a-zA-Z0-9._@-]+(?<![_.@-])$");
        RuleFor(user => user.Password).NotEmpty().SetValidator(passwordValidator);
        RuleFor(user => user.PasswordConfirmation)
                    .NotEmpty()
                    .Equal(user => user.Password)
                    .WithMessage(localize["Message.BothIdentical"]);
        RuleFor(user => user.Email)
            .NotEmpty()
            .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
            .WithMessage(ErrorMessages.EmailIncorrectFormat);


        // Technicians and auditors get their required fields from the configurable validator;
        // every other role must give first and last name, address, city and country.
        When(user => user.Role == UserRoleUi.Technician || user.Role == UserRoleUi.Auditor, () =>
        {
            Include(new UserConfigurableFieldsForMandatoryInformationModelValidator(systemController));
        }).Otherwise(() =>
        {
            RuleFor(user => user.FirstName).NotEmpty();
            RuleFor(user => user.LastName).NotEmpty();
            // A blank secondary email is allowed; a filled one must pass the same pattern as
            // Email.
            RuleFor(user => user.SecondaryEmail)
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
                .WithMessage(ErrorMessages.EmailIncorrectFormat)
                .When(x => !string.IsNullOrEmpty(x.SecondaryEmail));
            RuleFor(user => user.Address).NotEmpty();
            RuleFor(user => user.City).NotEmpty();
            RuleFor(user => user.Country).NotEmpty();
        });
    }
}
