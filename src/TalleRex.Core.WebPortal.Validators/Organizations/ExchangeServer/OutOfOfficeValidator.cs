/*
 * Validates out-of-office times: with a time range enabled both times are required, and whenever a
 * start is set the end must be strictly later.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;


namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer
{
    public class OutOfOfficeValidator : AbstractValidator<MailboxOutOfOfficeUi>
    {

        public OutOfOfficeValidator()
        {

            When(m => m.TimeRangeEnabled, () =>
            {
                RuleFor(n => n.StartTime).NotEmpty();
                RuleFor(n => n.EndTime).NotEmpty();
            });

            When(m => m.StartTime.HasValue, () =>
            {
                // Equal times fail; a null EndTime passes this comparison.
                RuleFor(n => n.EndTime).GreaterThan(x => x.StartTime);
            });
        }
    }
}
