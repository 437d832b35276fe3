/*
 * Requires a mail tip text for a dynamic distribution group; null, empty and whitespace-only
 * values fail.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class DynamicDistributionGroupMailTipValidator : AbstractValidator<MailTipUi>
{
    public DynamicDistributionGroupMailTipValidator()
    {
        RuleFor(r => r.MailTip).NotEmpty();
    }
}
