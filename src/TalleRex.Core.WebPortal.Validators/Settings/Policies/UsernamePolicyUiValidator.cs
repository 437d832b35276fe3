/*
 * Checks the username policy only while it is enabled, requiring MinLength below MaxLength and
 * each limited by StringLength(1, 3); when disabled, nothing is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies;

public class UsernamePolicyUiValidator : AbstractValidator<UsernamePolicyUi>
{
    public UsernamePolicyUiValidator()
    {
        When(model => model.Enabled, () =>
        {
            RuleFor(model => model.MinLength).LessThan(x => x.MaxLength).StringLength(1, 3);
            RuleFor(model => model.MaxLength).GreaterThan(x => x.MinLength).StringLength(1, 3);
        });
    }
}
