/*
 * Validates the edit form for an organization user by combining the detail validator, the injected
 * password validator and rules that tie fields together. PreValidate runs before any rule and puts
 * values into the root context data, which FluentValidation shares with child validators such as
 * the password validator.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;

public class OrgUserEditModelValidator : AbstractValidator<OrgUserEditModel>
{
    protected override bool PreValidate(ValidationContext<OrgUserEditModel> context, ValidationResult result)
    {
        context.RootContextData["OrgItemId"] = context.InstanceToValidate.OrgItemId;
        // Marks an empty password as allowed for this form, so an edit can leave the password
        // unchanged. The password change validator stores no such entry.
        context.RootContextData["EmptyPasswordAllowed"] = true;

        // Calling the base method lets validation go on to the rules.
        return base.PreValidate(context, result);
    }

    public OrgUserEditModelValidator(
        PasswordValidator orgPasswordValidator,
        IStringLocalizer<OrgUserEditModelValidator> localize,
        ISystemController systemController)
    {
        RuleFor(model => model.OrgUserDetail)
            .SetValidator(new OrgUserDetailModelValidator(systemController));

        RuleFor(user => user.Password)
            .SetValidator(orgPasswordValidator);

        // Choosing SMS as the two-factor provider requires a mobile number, which is read from the
        // address's secondary phone.
        RuleFor(model => model.OrgUserDetail.LocationAddressModel.SecondaryPhone)
            .NotEmpty()
            .WithMessage(localize["MobilePhoneRequiredForSmsMfa"])
            .When(model => model.TwoFactorProvider == TwoFactorProviderUi.SmsCode);

        // The match is checked only when either field is filled, so two blanks pass. Password
        // "abc" with an empty confirmation fails.
        RuleFor(user => user.PasswordConfirmation)
            .Equal(user => user.Password)
            .WithMessage(localize["Message.BothIdentical"])
            .When(model =>
                !string.IsNullOrEmpty(model.Password) || !string.IsNullOrEmpty(model.PasswordConfirmation));

        RuleFor(model => model.ExclusionReasonMFACompliance)
            .NotEmpty()
            .When(model => model.ExcludeFromMFACompliance);
    }
}
