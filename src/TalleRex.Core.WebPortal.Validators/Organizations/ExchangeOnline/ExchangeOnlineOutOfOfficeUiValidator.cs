/*
 * Validates out-of-office time ranges: start and end are required when the range is enabled, and
 * end must be later than start whenever a start is set.
 */
using FluentValidation;
using FluentValidation.Validators;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

public class ExchangeOnlineOutOfOfficeUiValidator : AbstractValidator<ExchangeOnlineOutOfOfficeUi>
{
    public ExchangeOnlineOutOfOfficeUiValidator()
    {
        When(m => m.TimeRangeEnabled, () =>
        {
            RuleFor(n => n.StartTime).NotEmpty();
            RuleFor(n => n.EndTime).NotEmpty();
        });
        
        // This check runs even with the range disabled, so a stored start with an earlier or equal
        // end still fails.
        When(m => m.StartTime != null, () =>
        {
            RuleFor(x => x.EndTime)
                .GreaterThan(x => x.StartTime);
        });
    }
}
