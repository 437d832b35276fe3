/*
 * Requires a phone type and a phone number made of a plus sign, a one to three digit country code,
 * one space and one to ten digits, such as "+1 5551234567".
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers
{
    public class PhoneAuthMethodUiValidator : AbstractValidator<PhoneAuthMethodUi>
    {
        public PhoneAuthMethodUiValidator(IStringLocalizer<PhoneAuthMethodUiValidator> localize)
        {
            RuleFor(x => x.PhoneNumber)
                .NotEmpty()
                .Matches(@"^\+[0-9]{1,3}\s[0-9]{1,10}$")
                .WithMessage(localize["ErrorMessage"]);

            RuleFor(x => x.PhoneType)
                .NotEmpty();
        }
    }
}
