/*
 * Fails a subscription form whose PriceId is zero or negative, reporting it with the localized
 * ShouldBeSelected message.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using Microsoft.Extensions.Localization;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class SubscriptionUiValidator : AbstractValidator<SubscriptionUi>
{
    public SubscriptionUiValidator(IStringLocalizer<SubscriptionUiValidator> localize)
    {
        RuleFor(model => model.PriceId)
            .GreaterThan(0)
            .WithMessage(localize["ShouldBeSelected"]);
    }
}
