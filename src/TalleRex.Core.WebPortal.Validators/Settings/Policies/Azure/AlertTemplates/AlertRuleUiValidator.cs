/*
 * Requires a resource group name and a location for an alert rule, but only when its ResourceGroup
 * value is null or empty; otherwise nothing is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure.AlertTemplates;

public class AlertRuleUiValidator : AbstractValidator<AlertRuleUi> {
    public AlertRuleUiValidator() {
        When(model => string.IsNullOrEmpty(model.ResourceGroup), () => {
            RuleFor(model => model.ResourceGroupName).NotEmpty();
            RuleFor(model => model.Location).NotEmpty();
        });
    }
}
