/*
 * Validates a transport rule by requiring only a non-empty Name; no other property of the rule is
 * checked here.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class TransportRuleValidator : AbstractValidator<TransportRuleUi>
{
    public TransportRuleValidator()
    {
        RuleFor(r => r.Name).NotEmpty();
    }
}
