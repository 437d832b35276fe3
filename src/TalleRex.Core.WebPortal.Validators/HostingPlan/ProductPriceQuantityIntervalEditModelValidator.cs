/*
 * Validates one quantity tier of a tiered price and runs for each element listed in the price edit
 * validator. The root context data is shared with child validators, so the same isDomain flag
 * decides whether the private-domain prices are checked here.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Core.WebPortal.Validators.HostingPlan
{
    /// <summary>
    /// Defines validation of a instance of <see cref="ProductPriceQuantityIntervalEditModel"/>
    /// </summary>
    public class ProductPriceQuantityIntervalEditModelValidator : AbstractValidator<ProductPriceQuantityIntervalEditModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductPriceQuantityIntervalEditModelValidator"/> class.
        /// </summary>
        public ProductPriceQuantityIntervalEditModelValidator()
        {
            // Each bound is checked on its own, and quantities must be at least 1.
            RuleFor(quantityInterval => quantityInterval.StartingQuantity).NotEmpty().GreaterThan(0);
            RuleFor(quantityInterval => quantityInterval.EndingQuantity).NotEmpty().GreaterThan(0); ;
            RuleFor(quantityInterval => quantityInterval.Price).NotEmpty().GreaterThanOrEqualTo(0);
            RuleFor(quantityInterval => quantityInterval.IntervalPrice).NotEmpty().GreaterThanOrEqualTo(0);
            // This is the same isDomain test as in the parent validator; if the entry is absent,
            // only the four base rules apply.
            When((model, context) => context.RootContextData.TryGetValue("isDomain",
                out var isDomain) && (bool)isDomain, () =>
            {
                RuleFor(x => x.PrivateDomainPrice).NotEmpty().GreaterThanOrEqualTo(0);
                RuleFor(x => x.PrivateDomainIntervalPrice).NotEmpty().GreaterThanOrEqualTo(0);
            });
        }
    }
}
