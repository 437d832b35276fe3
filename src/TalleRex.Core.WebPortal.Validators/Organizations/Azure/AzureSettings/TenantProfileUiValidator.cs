/*
 * Validates the tenant profile form, requiring first and last name, culture, language and a
 * well-formed email address.
 */
using FluentValidation;
using FluentValidation.Validators;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings
{
    public class TenantProfileUiValidator : AbstractValidator<TenantProfileUi>
    {
        public TenantProfileUiValidator(IStringLocalizer<TenantProfileUiValidator> localize)
        {
            RuleFor(model => model.FirstName)
                .NotEmpty();

            RuleFor(model => model.LastName)
                .NotEmpty();

            RuleFor(model => model.Culture)
                .NotEmpty();

            RuleFor(model => model.Language)
                .NotEmpty();

            RuleFor(model => model.Email)
                .NotEmpty();

            RuleFor(model => model.Email)
                .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
                .WithMessage(localize["InvalidEmails"]);
        }
    }
}
