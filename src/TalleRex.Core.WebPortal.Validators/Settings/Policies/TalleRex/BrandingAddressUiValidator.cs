/*
 * Validates a branding address: the zip, phone and fax values are each checked only when present,
 * so blank fields pass. The postal-code rule and the phone rule are both handed the injected
 * system controller.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class BrandingAddressUiValidator : AbstractValidator<BrandingAddressUi>
    {
        public BrandingAddressUiValidator(ISystemController systemController)
        {
            // The When guard skips null and empty strings, so a blank zip never reaches the
            // postal-code rule.
            RuleFor(x => x.Zip)
                .PostalCode(systemController)
                .When(x => !string.IsNullOrEmpty(x.Zip));

            RuleFor(x => x.Phone)
                .PhoneForSystemCountry(systemController)
                .When(x => !string.IsNullOrEmpty(x.Phone));

            // Fax reuses the phone rule, so a fax number is held to the same check as the phone
            // number.
            RuleFor(x => x.Fax)
                .PhoneForSystemCountry(systemController)
                .When(x => !string.IsNullOrEmpty(x.Fax));
        }
    }
}
