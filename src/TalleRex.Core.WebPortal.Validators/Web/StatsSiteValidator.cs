/*
 * Requires a statistics site to have a non-empty Name and checks nothing else.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class StatsSiteValidator : AbstractValidator<StatsSiteUi>
{
    public StatsSiteValidator()
    {
        RuleFor(stats => stats.Name).NotEmpty();
    }
}
