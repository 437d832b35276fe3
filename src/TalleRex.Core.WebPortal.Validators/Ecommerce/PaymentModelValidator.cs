/*
 * Checks a payment with the same rules as the offline payment validator: a positive profile id, a
 * positive amount, and a non-empty comment capped at 256 characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class PaymentModelValidator : AbstractValidator<PaymentModel>
{
    private const int MaxLength = 256;

    public PaymentModelValidator()
    {
        RuleFor( model => model.PaymentProfileId ).GreaterThan( 0 );
        RuleFor( model => model.Amount ).GreaterThan( decimal.Zero );

        When( model => !string.IsNullOrEmpty( model.Comment ), () =>
        {
            RuleFor( model => model.Comment ).MaximumLength( MaxLength );
        } );
    }
}
