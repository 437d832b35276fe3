using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce
{
    /// <summary>
    /// Defines validation of a instance of <see cref="AdjustmentModel"/>
    /// </summary>
    public class AdjustmentModelValidator : AbstractValidator<AdjustmentModel>
    {
        private const int MaxLength = 256;

        /// <summary>
        /// Initialize <see cref="AdjustmentModelValidator"/> class
        /// </summary>
        public AdjustmentModelValidator()
        {
            // Zero and negative amounts both fail, so the amount must be strictly positive.
            RuleFor(model => model.Amount).GreaterThan(decimal.Zero);
            // A null or empty comment is allowed and skips the length check.
            When(model => !string.IsNullOrEmpty(model.Comment), () =>
            {
                RuleFor(model => model.Comment).MaximumLength(MaxLength);
            });
        }
    }
}
