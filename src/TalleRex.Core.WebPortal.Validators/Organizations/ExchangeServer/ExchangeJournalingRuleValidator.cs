/*
 * Requires the journaling rule to have a display name; no other field is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer
{
    public class ExchangeJournalingRuleValidator : AbstractValidator<ExchangeJournalingRuleUi>
    {
        public ExchangeJournalingRuleValidator()
        {
            RuleFor(c => c.DisplayName).NotEmpty();
        }
    }
}
