/*
 * Requires a custom contact email only when LetsEncryptUseSpaceOwnerEmail is false.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.WebPolicies
{
    public class WebPolicyGeneralSettingsUiValidator : AbstractValidator<WebPolicyGeneralSettingsUi>
    {
        public WebPolicyGeneralSettingsUiValidator()
        {
            When(model => model.LetsEncryptUseSpaceOwnerEmail == false, () =>
            {
                // An empty value fails NotEmpty. A non-empty value must match the pattern, which
                // wants a local part, an at sign, and dot-separated labels with a last label of
                // two to four word characters or hyphens.
                RuleFor(model => model.LetsEncryptCustomEmail)
                    .NotEmpty()
                    .Matches(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}");
            });
        }
    }
}
