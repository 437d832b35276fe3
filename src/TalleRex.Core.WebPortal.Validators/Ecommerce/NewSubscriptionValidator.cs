/*
 * Declares two FluentValidation rule sets for a new subscription, billing address and purchase
 * summary. Each runs only when it is asked for by name, so a plain default validation checks
 * nothing here.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class NewSubscriptionValidator : AbstractValidator<NewSubscriptionUi>
{
    public NewSubscriptionValidator()
    {
        RuleSet( "SubscriptionBillingAddress", () =>
        {
            When( model => model.Address != null, () =>
            {
                RuleFor( x => x.Address.Address ).NotEmpty();
                RuleFor( x => x.Address.ZipCode ).NotEmpty();
                RuleFor( x => x.Address.City ).NotEmpty();
                RuleFor( x => x.Address.Country ).NotEmpty();
                RuleFor( x => x.Address.Email ).NotEmpty();
            } );
        } );

        RuleSet( "PurchaseSummary", () =>
        {
            RuleFor( x => x.NextBillingDateAt ).NotEmpty();
            // NotNull lets zero through, while NotEmpty would reject it.
            RuleFor( x => x.PaymentProfileId ).NotNull();
        } );
    }
}
