/*
 * Requires an O365 offer being edited to have a non-empty offer id, display name and offer URL,
 * with each missing field reporting its own failure.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure.O365Offers;

public class O365OfferEditUiValidator : AbstractValidator<O365OfferEditUi>
{
    public O365OfferEditUiValidator()
    {
        RuleFor(model => model.OfferId)
            .NotEmpty();

        RuleFor(model => model.DisplayName)
            .NotEmpty();

        RuleFor(model => model.OfferUrl)
            .NotEmpty();
    }
}
