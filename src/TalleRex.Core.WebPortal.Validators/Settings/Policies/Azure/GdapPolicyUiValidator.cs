/*
 * Caps a GDAP policy's Duration at 730 and reports the localized LessOrEqual730 message; there is
 * no lower bound, so zero or negative durations pass.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure;

public class GdapPolicyUiValidator : AbstractValidator<GdapPolicyUi> {
    public GdapPolicyUiValidator(IStringLocalizer<GdapPolicyUiValidator> localize) {
        RuleFor(policy => policy.Duration)
            .LessThanOrEqualTo(730)
            .WithMessage(localize["LessOrEqual730"]);
    }
}
