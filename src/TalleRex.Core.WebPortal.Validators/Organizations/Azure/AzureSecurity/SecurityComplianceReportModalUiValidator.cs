/*
 * Validates the security compliance report dialog: it needs a recipient address list unless
 * notification groups are chosen, at least one report type, and a positive look-back day count
 * when the risky users report is included.
 */
using System.Linq;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSecurity
{
    public class SecurityComplianceReportModalUiValidator : AbstractValidator<SecurityComplianceReportModalUi>
    {
        public SecurityComplianceReportModalUiValidator(IStringLocalizer<SecurityComplianceReportModalUiValidator> localize)
        {
            RuleFor(model => model.EmailAddressToNotify)
                .NotEmpty()
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$")
                .When(model => !model.NotificationGroupIds.Any());

            // The rule targets the whole model so one check can span eight flags; it fails only
            // when every Include flag is false and then reports the localized
            // ReportOptionSelectionRequired text.
            RuleFor(settings => settings)
                .Must(settings => settings.IncludeMfaReport
                                  || settings.IncludeNotJoinedOfAzureAdReport
                                  || settings.IncludeIntuneNotJoinedReport
                                  || settings.IncludeIntuneNotCompliantReport
                                  || settings.IncludeEmsComplianceReport
                                  || settings.IncludeRiskyUsersReport
                                  || settings.IncludeSecurityRecommendationsReport
                                  || settings.IncludeIncidentsReport)
                .WithMessage(localize["ReportOptionSelectionRequired"]);

            // Checked only with the risky users report, so a value of 0 fails then but is ignored
            // when that report is off.
            RuleFor(model => model.GetRiskyDataStartWithinLastXDays)
                .GreaterThan(0)
                .When(model => model.IncludeRiskyUsersReport);
        }
    }
}
