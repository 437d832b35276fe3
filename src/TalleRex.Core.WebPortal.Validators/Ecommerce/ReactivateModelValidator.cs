/*
 * Reactivation needs a positive payment profile id. Quantity must be positive only when ParentId
 * is above zero, and otherwise goes unchecked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class ReactivateModelValidator : AbstractValidator<ReactivateModel>
{
    public ReactivateModelValidator()
    {
        RuleFor( model => model.PaymentProfileId ).NotNull().GreaterThan( 0 );

        When( model => model.ParentId > 0, () =>
        {
            RuleFor( model => model.Quantity ).GreaterThan( 0 );
        } );
    }
}
