/*
 * Runs one nested settings validator over both the production and the test settings. All of it is
 * skipped when the source is the platform.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class DomainRegistrarPolicyUiValidator : AbstractValidator<DomainRegistrarPolicyUi>
    {
        public DomainRegistrarPolicyUiValidator()
        {
            When(x => x.Source != SettingsSource.platform, () =>
            {
                // SetValidator applies the nested rules to the child object; a null child is
                // skipped, not reported.
                RuleFor(x => x.GoDaddyProductionSettings).SetValidator(new GoDaddySettingsUiValidator());

                RuleFor(x => x.GoDaddyTestSettings).SetValidator(new GoDaddySettingsUiValidator());
            });
        }
    }
}
