/*
 * Validates a password change for an organization user. Both ids must be positive, the password
 * must be non-empty and pass the injected password validator, and the confirmation must equal the
 * password. PreValidate stores the org item id in the root context data before the rules run.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;

public sealed class
    OrgUserPasswordChangeModelValidator : AbstractValidator<OrgUserPasswordChangeModel>
{
    protected override bool PreValidate(ValidationContext<OrgUserPasswordChangeModel> context, ValidationResult result)
    {
        // Only the org item id is stored. With no empty-password entry here, NotEmpty on the
        // password is enforced as well.
        context.RootContextData["OrgItemId"] = context.InstanceToValidate.OrgItemId;

        return base.PreValidate(context, result);
    }

    public OrgUserPasswordChangeModelValidator(PasswordValidator passwordValidator,
        IStringLocalizer<PasswordValidator> localize)
    {
        RuleFor(model => model.OrgItemId)
            .GreaterThan(0);

        RuleFor(model => model.AccountId)
            .GreaterThan(0);

        RuleFor(model => model.Password)
            .NotEmpty()
            .SetValidator(passwordValidator);

        RuleFor(model => model.PasswordConfirmation)
            .NotEmpty()
            .Equal(model => model.Password)
            .WithMessage(localize["Message.BothIdentical"]);
    }
}
