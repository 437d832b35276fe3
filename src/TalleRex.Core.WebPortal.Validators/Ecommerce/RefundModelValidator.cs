/*
 * Requires a refund amount above zero and a comment of at most 256 characters; a null comment
 * passes, since MaximumLength skips null.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce
{
    public class RefundModelValidator : AbstractValidator<RefundModel>
    {
        private const int MaxLength = 256;

        public RefundModelValidator()
        {
            RuleFor( model => model.Amount ).GreaterThan( decimal.Zero );
            RuleFor( model => model.Comment ).MaximumLength( MaxLength );
        }
    }
}
