/*
 * Validates account edits: a two-factor provider is demanded whenever the users controller reports
 * two-factor as required, and each phone, fax and pager field is checked against the account's
 * country.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class AccountEditValidator : AbstractValidator<AccountEdit>
{
    private const string DefaultCountry = "US";
    public AccountEditValidator(IUsersController usersController, IStringLocalizer<AccountEditValidator> loc)
    {
        // The condition is always true, so the rule inside always applies.
        When(
            model => true,
            () =>
            {

                RuleFor(model => model.TwoFactorProvider)
                    .CustomAsync(async (provider, context, _) =>
                    {
                        // A null provider or one equal to zero counts as none chosen; the
                        // controller is queried on every validation, and the failure text comes
                        // from the localizer key TwoFactorProviderRequired.
                        if (await usersController.GetTwoFactorRequired() && (!provider.HasValue || provider == 0))
                            context.AddFailure(loc["TwoFactorProviderRequired"]);
                    });
            });
        
        // Only a null Country becomes US; an empty Country still reaches Phone as empty, which
        // skips the check.
        RuleFor(model => model.BusinessPhone).Phone(usersController, m => m.Country ?? DefaultCountry);
        RuleFor(model => model.Fax).Phone(usersController, m => m.Country ?? DefaultCountry);
        
        RuleFor(model => model.HomePhone).Phone(usersController, m => m.Country ?? DefaultCountry);
        RuleFor(model => model.MobilePhone).Phone(usersController, m => m.Country ?? DefaultCountry);
        
        RuleFor(model => model.DirectPhone).Phone(usersController, m => m.Country ?? DefaultCountry);
        
        RuleFor(model => model.Pager).Phone(usersController, m => m.Country ?? DefaultCountry);
    }
}
