/*
 * Checks an offline subscription payment: a check number for check transactions only, an amount
 * above zero (so 0 fails), and a comment of at most 256 characters, which a null comment passes.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class SubscriptionOfflinePaymentModelValidator : AbstractValidator<SubscriptionOfflinePaymentModel>
{
    private const int MaxLength = 256;

    public SubscriptionOfflinePaymentModelValidator()
    {
        When(model => model.TransactionType.Equals(TransactionTypeUi.Check), () =>
        {
            RuleFor(x => x.CheckNumber)
                .NotEmpty();
        });

        RuleFor(x => x.Amount)
            .GreaterThan(decimal.Zero);

        RuleFor(x => x.Comment)
            .MaximumLength(MaxLength);
    }
}
