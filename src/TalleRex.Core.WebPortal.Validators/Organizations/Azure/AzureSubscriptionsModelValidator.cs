/*
 * Checks the security contact emails of an Azure subscription model against an address-list
 * pattern, and skips the check when the field is null or empty.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure;

public class AzureSubscriptionsModelValidator : AbstractValidator<AzureSubscriptionModel>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="AzureSubscriptionsModelValidator" /> class.
    /// </summary>
    public AzureSubscriptionsModelValidator()
    {
        // The pattern accepts one address or several joined by comma or semicolon plus optional
        // whitespace; each address needs a dotted domain ending in 2 to 15 letters.
        RuleFor(model => model.SecurityContactEmails)
            .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$")
            .When(model => !string.IsNullOrEmpty(model.SecurityContactEmails));
    }

    #endregion
}
