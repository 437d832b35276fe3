/*
 * Validates a user's detail form. The nested address is checked by its own validator, the home
 * phone is checked against the address's country, a service level is required only when flagged,
 * and initials are capped at six characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;

public class OrgUserDetailModelValidator : AbstractValidator<OrgUserDetailModel>
{
    public OrgUserDetailModelValidator(ISystemController systemController)
    {
        RuleFor(model => model.LocationAddressModel).SetValidator(new LocationAddressModelValidator(systemController));
        
        // The country code is passed to the phone check, and with no country chosen the phone is
        // not checked at all rather than checked against an empty code.
        RuleFor(model => model.HomePhone)
            .Phone(systemController, model => model.LocationAddressModel.Country?.Code ?? string.Empty)
            .When(model => !string.IsNullOrEmpty(model.LocationAddressModel.Country?.Code));

        RuleFor(model => model.LevelId)
            .NotEmpty()
            .When(model => model.ServiceLevelRequired);

        RuleFor(model => model.Initials)
            .MaximumLength(6);
    }
}
