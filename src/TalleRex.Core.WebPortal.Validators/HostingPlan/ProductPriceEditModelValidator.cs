/*
 * Validates a product price edit by always checking the name and interval, then branching on the
 * pricing scheme: unit pricing checks the fixed price fields, and any other scheme checks each
 * quantity interval with the nested validator. Private-domain prices are checked only when the
 * caller puts a true isDomain entry into the root context data.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Core.WebPortal.Validators.HostingPlan
{
    /// <summary>
    /// Defines validation rules for a instance of <see cref="ProductPriceEditModel"/>
    /// </summary>
    public class ProductPriceEditModelValidator : AbstractValidator<ProductPriceEditModel>
    {
        /// <summary>
        /// Initialize <see cref="ProductPriceEditModelValidator"/> class
        /// </summary>
        public ProductPriceEditModelValidator()
        {
            RuleFor(x => x.Name).MaximumLength(256).NotEmpty();

            RuleFor(x => x.Interval).GreaterThan(0);

            // Only one branch runs, so Price and IntervalPrice go unchecked for tiered schemes,
            // and QuantityIntervals go unchecked for unit pricing.
            When(x => x.PricingScheme == PricingSchemeUi.UnitPricing, ValidatePricingSchemeIsFixed).Otherwise(() =>
            {
                RuleForEach(x => x.QuantityIntervals).SetValidator(new ProductPriceQuantityIntervalEditModelValidator());
            });
        }

        private void ValidatePricingSchemeIsFixed()
        {
            RuleFor(x => x.Price).NotEmpty().GreaterThanOrEqualTo(0);
            RuleFor(x => x.IntervalPrice).NotEmpty().GreaterThanOrEqualTo(0);
            // If the isDomain key is missing, the private-domain rules are skipped; the cast
            // expects a bool value.
            When((model, context) => context.RootContextData.TryGetValue("isDomain",
                out var isDomain) && (bool)isDomain, () =>
            {
                RuleFor(x => x.PrivateDomainPrice).NotEmpty().GreaterThanOrEqualTo(0);
                RuleFor(x => x.PrivateDomainIntervalPrice).NotEmpty().GreaterThanOrEqualTo(0);
            });
        }
    }
}
