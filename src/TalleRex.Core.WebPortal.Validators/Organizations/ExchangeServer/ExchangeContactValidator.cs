/*
 * Requires a contact display name and an email address that is both present and well formed.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class ExchangeContactValidator : AbstractValidator<ExchangeContactUi>
{
    public ExchangeContactValidator()
    {
        RuleFor(r => r.DisplayName).NotEmpty();
        // In this chain a missing address fails NotEmpty, and EmailAddress then checks the format
        // of a present one.
        RuleFor(r => r.EmailAddress).NotEmpty().EmailAddress();
    }
}
