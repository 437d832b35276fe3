/*
 * Requires an API key unless the settings come from the platform or the stored key is reused; in
 * those cases an empty key is accepted.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class MailchimpPolicyUiValidator : AbstractValidator<MailchimpPolicyUi>
    {
        public MailchimpPolicyUiValidator()
        {
            RuleFor(x => x.ApiKey)
                .NotEmpty()
                .When(x => x.Source != SettingsSource.platform
                    && !x.UseExistingApiKey);
        }
    }
}
