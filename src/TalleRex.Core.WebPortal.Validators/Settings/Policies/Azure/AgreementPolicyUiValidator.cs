/*
 * Checks an agreement policy's two display limits: each must be set and lie between 1 and 999999
 * inclusive, so zero fails both rules at once.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure;

public class AgreementPolicyUiValidator : AbstractValidator<AgreementPolicyUi> {
    public AgreementPolicyUiValidator() {
        RuleFor(x => x.LimitOfShow)
            .NotEmpty()
            .InclusiveBetween(1, 999999);

        RuleFor(x => x.LimitOfShowTime)
            .NotEmpty()
            .InclusiveBetween(1, 999999);
    }
}
