/*
 * Validates a web policy by handing its general settings and custom header list to their own child
 * validators, adding no rules of its own.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.WebPolicies;

public class WebPolicyUiValdiator : AbstractValidator<WebPolicyUi>
{
    public WebPolicyUiValdiator()
    {
        RuleFor(model => model.GeneralSettings).SetValidator(new WebPolicyGeneralSettingsUiValidator());
        RuleFor(model => model.CustomHeaders).SetValidator(new HttpHeaderUiListValidator());
    }
}
