/*
 * Requires both the API domain URL and the accounts server URL while the integration is enabled.
 * With it disabled both may be empty, and only emptiness is checked, not URL form.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class ManageEngineSdpPolicyUiValidation : AbstractValidator<ManageEngineSdpPolicyUi>
    {
        public ManageEngineSdpPolicyUiValidation()
        {
            RuleFor(model => model.ApiDomainUrl)
                .NotEmpty()
                .When(model => model.IntegrationEnabled);

            RuleFor(model => model.AccountsServerUrl)
                .NotEmpty()
                .When(model => model.IntegrationEnabled);
        }
    }
}
