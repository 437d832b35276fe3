/*
 * Requires EmailForSendCustomerAgreement to be non-empty and to be a comma-separated list of email
 * addresses.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings
{
    public class CustomerAgreementModelValidator : AbstractValidator<CustomerAgreementModel>
    {
        public CustomerAgreementModelValidator(IStringLocalizer<CustomerAgreementModelValidator> localize)
        {
            RuleFor(model => model.EmailForSendCustomerAgreement).NotEmpty();
            RuleFor(model => model.EmailForSendCustomerAgreement).Matches("^(\\s?[^\\s,]+@[^\\s,]+\\.[^\\s,]+\\s?,)*(\\s?[^\\s,]+@[^\\s,]+\\.[^\\s,]+)$").WithMessage(localize["InvalidEmails"]);
        }
    }
}
