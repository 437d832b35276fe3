/*
 * Validates an alert template: name, search query and email addresses are always required, a new
 * template's name is checked against the same user's existing templates, and log alert templates
 * get bounded query time span and interval values.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure.AlertTemplates;

public class AlertTemplateValidator : AbstractValidator<AlertTemplateUi> {

    /// <summary>
    /// Inclusive bounds shared by QueryTimeSpan and Interval: 5 and 1440 pass, while 4 and 1441
    /// fail.
    /// </summary>
    private const int MinEvaluatedValue = 5;
    private const int MaxEvaluatedValue = 1440;
    
    public AlertTemplateValidator(IMicrosoftOnlineSharedController microsoftOnlineSharedController, IStringLocalizer<AlertTemplateValidator> localize) {
        RuleFor(model => model.Name)
            .NotEmpty();

        RuleFor(model => model.SearchQuery)
            .NotEmpty();

        RuleFor(model => model.EmailAddresses)
            .NotEmpty();
        
        When(model => model.Id == 0 && !string.IsNullOrEmpty(model.Name), () => {
            // The lookup is awaited, so this validator has to be run with ValidateAsync; any
            // template found under this name for the user adds the localized TemplateExists
            // failure.
            RuleFor(model => model.Name).CustomAsync(async (name, context, _) => {
                var existingTemplate = await microsoftOnlineSharedController.GetAzureAlertTemplateByName(context.InstanceToValidate.UserId, name);
                if (existingTemplate != null) {
                    context.AddFailure(localize["TemplateExists"]);
                }
            });
        });

        When(model => model.AlertType.Equals(AlertTypeUi.LogAlertAction), () => {
            RuleFor(model => model.SearchQuery).NotEmpty();
            RuleFor(model => model.QueryTimeSpan).InclusiveBetween(MinEvaluatedValue, MaxEvaluatedValue);
            RuleFor(model => model.Interval).InclusiveBetween(MinEvaluatedValue, MaxEvaluatedValue);
        });
    }
}
