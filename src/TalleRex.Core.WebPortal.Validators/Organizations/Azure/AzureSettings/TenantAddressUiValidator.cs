/*
 * Validates the tenant address form: names, phone and postal code are always required, while the
 * first address line, city and country are required only for tenants not flagged as external.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings
{
    public class TenantAddressUiValidator : AbstractValidator<TenantAddressUi>
    {
        public TenantAddressUiValidator(IStringLocalizer<TenantAddressUiValidator> localize)
        {
            RuleFor(model => model.FirstName)
                .NotEmpty();

            RuleFor(model => model.LastName)
                .NotEmpty();

            RuleFor(model => model.PhoneNumber)
                .NotEmpty();

            RuleFor(model => model.AddressLine1)
                .NotEmpty()
                .When(a => !a.IsExternalTenant);

            // [\s\S] accepts any character, newlines included, so this rule only bounds the length
            // to 1–255; an empty value is reported by the separate NotEmpty rule above with its
            // own message.
            RuleFor(model => model.AddressLine1)
                .Matches("^[\\s\\S]{1,255}$")
                .When(a => !a.IsExternalTenant)
                .WithMessage(localize["Invalid Address Line"]);

            // Applies to external tenants too, so a second line over 255 characters fails even
            // when the first line is not checked.
            RuleFor(model => model.AddressLine2)
                .Matches("^[\\s\\S]{0,255}$")
                .WithMessage(localize["Invalid Address Line"]);

            // A null Country fails as well, since c?.Code then yields null.
            RuleFor(model => model.Country)
                .Must(c => !string.IsNullOrEmpty(c?.Code))
                .WithMessage(localize["Country is required"])
                .When(a => !a.IsExternalTenant);

            RuleFor(model => model.City)
                .NotEmpty()
                .When(a => !a.IsExternalTenant);
            
            RuleFor(model => model.City)
                .Matches("^[\\s\\S]{1,128}$")
                .When(a => !a.IsExternalTenant)
                .WithMessage(localize["Invalid Address Line"]);

            RuleFor(model => model.PostalCode)
                .NotEmpty();

            RuleFor(model => model.PostalCode)
                .Matches("\\d*")
                .WithMessage(localize["Invalid Postal Code"]);
        }
    }
}
