/*
 * Validates login settings only when Enabled is true. The client ID and redirect URI are then
 * required, and the client secret too unless the existing secret is reused.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class MsAccountLoginSettingsUiValidator : AbstractValidator<MsAccountLoginSettingsUi>
    {
        public MsAccountLoginSettingsUiValidator()
        {
            When(x => x.Enabled, () =>
            {
                RuleFor(x => x.ClientId)
                    .NotEmpty();

                RuleFor(x => x.RedirectUri)
                    .NotEmpty();

                // A blank secret passes when UseExistingClientSecret is true, even while login is
                // enabled.
                RuleFor(x => x.ClientSecret)
                    .NotEmpty()
                    .When(x => !x.UseExistingClientSecret);
            });
        }
    }
}
