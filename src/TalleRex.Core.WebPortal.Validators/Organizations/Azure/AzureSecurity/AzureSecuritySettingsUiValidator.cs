/*
 * Validates the Azure security settings form: each report-recipient field must list one or more
 * email addresses while its send option is on, and the customer field is waived once any
 * notification group is chosen.
 */
using System.Linq;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSecurity
{
    public class AzureSecuritySettingsUiValidator : AbstractValidator<AzureSecuritySettingsUi>
    {
        public AzureSecuritySettingsUiValidator()
        {
            RuleFor(model => model.EmsSettingsSendReportToOfficer)
                .NotEmpty()
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$")
                .When(model => model.EmsSettingsSendReportToOfficerEnabled);

            RuleFor(model => model.EmsSettingsSendReportToCustomer)
                .NotEmpty()
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$")
                .When(model => model.EmsSettingsSendReportToCustomerEnabled && !model.NotificationGroupIds.Any());
        }
    }
}
