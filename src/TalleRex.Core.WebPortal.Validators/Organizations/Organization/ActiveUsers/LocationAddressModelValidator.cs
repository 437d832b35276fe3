/*
 * Validates a location address with FluentValidation. The country must always be set. When the
 * country has a code, the four phone and fax fields are each passed to the shared Phone rule,
 * together with the injected system controller and that country code.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers
{
    public class LocationAddressModelValidator
            : AbstractValidator<LocationAddressModel>
    {
        public LocationAddressModelValidator(ISystemController systemController)
        {
            // This guard keeps the Country.Code lambdas below from running when Country is null or
            // its code is empty. In that case none of the phone fields are checked.
            When(
                model => !string.IsNullOrEmpty(model.Country?.Code),
                () =>
                {
                    RuleFor(model => model.PhoneNumber)
                        .Phone(systemController, model => model.Country.Code);

                    RuleFor(model => model.PhoneNumber2)
                        .Phone(systemController, model => model.Country.Code);

                    RuleFor(model => model.SecondaryPhone)
                        .Phone(systemController, model => model.Country.Code);

                    RuleFor(model => model.Fax)
                        .Phone(systemController, model => model.Country.Code);
                }
            );

            RuleFor(model => model.Country)
                .NotEmpty();
        }
    }
}
