/*
 * Validates a payment profile. Customer type and the billing address fields are always required.
 * Each of three payment method sub-objects (card, bank account and ACH account) is checked only
 * when it is present, and the validator itself requires none of them.
 */
using System;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

namespace TalleRex.Core.WebPortal.Validators.Ecommerce;

public class PaymentProfileModelValidator : AbstractValidator<PaymentProfileModel>
{
    private const int MaxLength = 256;
    private const int Years = 10;

    public PaymentProfileModelValidator()
    {
        RuleFor( model => model.CustomerType ).NotEmpty();

        // These four address checks apply whichever payment method is supplied.
        RuleFor( x => x.Address ).NotEmpty();
        RuleFor( x => x.ZipCode ).NotEmpty();
        RuleFor( x => x.City ).NotEmpty();
        RuleFor( x => x.Country ).NotEmpty();

        When( model => model.CreditCard != null, () =>
        {
            // NotEmpty is needed beside Matches because Matches lets a null value pass.
            RuleFor( model => model.CreditCard.CardNumber ).NotEmpty();
            // Matches is anchored, so the whole value must be 10 to 20 digits.
            RuleFor( model => model.CreditCard.CardNumber ).Matches( "^\\d{10,20}\\z" );

            RuleFor( model => model.CreditCard.CardCode ).NotEmpty();
            // Also anchored: the whole value must be three or four digits.
            RuleFor( model => model.CreditCard.CardCode ).Matches( "^\\d{3,4}\\z" );

            RuleFor( model => model.CreditCard.ExpirationDateMonth ).NotEmpty();
            // Both bounds are computed once, when the constructor runs: a validator built in year
            // Y accepts Y through Y + 10 inclusive, eleven years, for as long as that instance
            // lives.
            RuleFor( model => model.CreditCard.ExpirationDateYear ).InclusiveBetween( DateTime.Now.Year, DateTime.Now.AddYears( Years ).Year );
        } );

        // Each bank account text field must be non-empty and at most 256 characters; AccountType
        // is only required.
        When( model => model.BankAccount != null, () =>
        {
            RuleFor( model => model.BankAccount.AccountType ).NotEmpty();

            RuleFor( model => model.BankAccount.BankName ).NotEmpty();
            RuleFor( model => model.BankAccount.BankName ).MaximumLength( MaxLength );

            RuleFor( model => model.BankAccount.AbaRoutingNumber ).NotEmpty();
            RuleFor( model => model.BankAccount.AbaRoutingNumber ).MaximumLength( MaxLength );

            RuleFor( model => model.BankAccount.AccountNumber ).NotEmpty();
            RuleFor( model => model.BankAccount.AccountNumber ).MaximumLength( MaxLength );
        } );

        // Mirrors the bank account block: the type is required, and the other three fields must be
        // non-empty and at most 256 characters.
        When( model => model.ACHBankAccount != null, () =>
        {
            RuleFor( model => model.ACHBankAccount.BankAccountType ).NotEmpty();

            RuleFor( model => model.ACHBankAccount.Name ).NotEmpty();
            RuleFor( model => model.ACHBankAccount.Name ).MaximumLength( MaxLength );

            RuleFor( model => model.ACHBankAccount.BankId ).NotEmpty();
            RuleFor( model => model.ACHBankAccount.BankId ).MaximumLength( MaxLength );

            RuleFor( model => model.ACHBankAccount.BankAccountNumber ).NotEmpty();
            RuleFor( model => model.ACHBankAccount.BankAccountNumber ).MaximumLength( MaxLength );
        } );
    }
}
