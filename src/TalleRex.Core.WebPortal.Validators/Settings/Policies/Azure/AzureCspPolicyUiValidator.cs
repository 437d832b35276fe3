/*
 * Checks the AIP fields of an Azure CSP policy only when AipEnabled is true; when it is false,
 * every rule here is skipped.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure;

public class AzureCspPolicyUiValidator : AbstractValidator<AzureCspPolicyUi> {
    public AzureCspPolicyUiValidator(
        IStringLocalizer<AzureCspPolicyUiValidator> localize,
        IStringLocalizer<TenantProfileUiValidator> localize1,
        IStringLocalizer<TenantAddressUiValidator> localize2) {

        RuleFor(model => model.AipAppClientId)
            .NotEmpty()
            .When(model => model.AipEnabled);

        // The secret is demanded only when the policy is not platform-sourced and no existing
        // secret is kept; for example, an enabled policy with Source platform passes with an empty
        // secret.
        RuleFor(model => model.AipAppClientSecret)
            .NotEmpty()
            .When(model => model.AipEnabled && model.Source != SettingsSource.platform && !model.UseExistingAipAppSecret);

        RuleFor(model => model.AipTenantId)
            .NotEmpty()
            .When(model => model.AipEnabled);

        RuleFor(model => model.AipAccountName)
            .NotEmpty()
            .When(model => model.AipEnabled);

        // The label id is not required while AipRefreshTokenUpdating is true.
        RuleFor(model => model.AipLabelId)
            .NotEmpty()
            .When(model => model.AipEnabled && !model.AipRefreshTokenUpdating);
    }
}
