/*
 * Requires an RdsServerUi to have a non-empty FqdName and ServerId, where NotEmpty also rejects
 * whitespace-only strings and default values.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Core.WebPortal.Validators.Settings;

    public class RdsUiValidator : AbstractValidator<RdsServerUi>
    {
        public RdsUiValidator()
        {
            RuleFor(model => model.FqdName)
                .NotEmpty();
            RuleFor(model => model.ServerId)
                .NotEmpty();
        }
    }
