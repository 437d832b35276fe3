/*
 * Requires an Azure CSP offer to carry a non-empty offer id, display name and offer URL, with no
 * other checks.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure;

public class AzureCspOfferUiValidator : AbstractValidator<AzureCspOfferUi> {
    public AzureCspOfferUiValidator() {
        RuleFor(x => x.OfferId).NotEmpty();
        RuleFor(x => x.DisplayName).NotEmpty();
        RuleFor(x => x.OfferUrl).NotEmpty();
    }
}
