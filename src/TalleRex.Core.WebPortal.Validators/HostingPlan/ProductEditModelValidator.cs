/*
 * Checks a product edit model: a non-empty name of at most 256 characters, a set category, and
 * each price through the price validator.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Core.WebPortal.Validators.HostingPlan
{
    public class ProductEditModelValidator: AbstractValidator<ProductEditModel>
    {
        public ProductEditModelValidator()
        {
            RuleFor(x => x.Name)
                .MaximumLength(256)
                .NotEmpty();
            RuleFor(x => x.CategoryId)
                .NotEmpty();
            // A null price list passes without errors.
            When(x => x.Prices != null, () =>
            {
                RuleForEach(x => x.Prices)
                    .SetValidator(new ProductPriceEditModelValidator());
            });
        }
    }
}
