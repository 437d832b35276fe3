/*
 * Checks an offline payment: the profile id must be positive, the amount above zero, and a
 * comment, when one is given, at most 256 characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class OfflinePaymentModelValidator : AbstractValidator<OfflinePaymentModel>
{
    private const int MaxLength = 256;

    public OfflinePaymentModelValidator()
    {
        RuleFor( model => model.PaymentProfileId ).GreaterThan( 0 );
        RuleFor( model => model.Amount ).GreaterThan( decimal.Zero );

        When( model => !string.IsNullOrEmpty( model.Comment ), () =>
        {
            RuleFor( model => model.Comment ).MaximumLength( MaxLength );
        } );
    }
}
