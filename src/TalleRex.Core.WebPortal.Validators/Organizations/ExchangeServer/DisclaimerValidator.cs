/*
 * Requires both a disclaimer name and disclaimer text; a null, empty or whitespace-only value in
 * either one fails.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class DisclaimerValidator : AbstractValidator<ExchangeDisclaimerUi>
{
    public DisclaimerValidator()
    {
        RuleFor(m => m.DisclaimerName).NotEmpty();
        RuleFor(m => m.DisclaimerText).NotEmpty();
    }
}
