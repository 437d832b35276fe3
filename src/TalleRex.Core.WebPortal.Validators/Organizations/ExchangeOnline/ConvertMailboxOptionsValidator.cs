/*
 * Requires a non-empty Password only when ResetPassword is set; with ResetPassword false the
 * password is not checked at all.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

public class ConvertMailboxOptionsValidator : AbstractValidator<ConvertMailboxOptions>
{
    public ConvertMailboxOptionsValidator()
    {
        RuleFor(i => i.Password)
            .NotEmpty()
            .When(m => m.ResetPassword, ApplyConditionTo.AllValidators);
    }
}
