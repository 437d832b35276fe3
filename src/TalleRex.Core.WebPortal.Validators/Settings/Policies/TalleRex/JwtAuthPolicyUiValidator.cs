/*
 * Enforces a minimum secret key length. The check applies only when the policy is enabled, the
 * source is not the platform, and the existing key is not being reused.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
    public class JwtAuthPolicyUiValidator : AbstractValidator<JwtAuthPolicyUi>
    {
        /// <summary>
        /// The message below spells out 32 in its text, so change it together with this value.
        /// </summary>
        public const int MinSecretKeyLength = 32;
        public JwtAuthPolicyUiValidator()
        {
            When(x => x.PolicyEnabled
                && x.Source != SettingsSource.platform
                && !x.UseExistingSecretKey, () =>
            {
                // Null is treated as empty, so a missing key fails with the same message and does
                // not throw.
                RuleFor(x => x.SecretKey)
                    .Must(key => (key ?? string.Empty).Length >= MinSecretKeyLength)
                    .WithMessage("Secret key must be at least 32 characters long");
            });
        }
    }
}
