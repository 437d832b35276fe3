/*
 * Rejects a Microsoft 365 group whose display name or mail nickname is empty, or whose owners
 * collection is null or has no items.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365
{
    public class Microsoft365GroupUiValidator : AbstractValidator<Microsoft365GroupUi>
    {
        public Microsoft365GroupUiValidator()
        {
            RuleFor(group => group.DisplayName)
                .NotEmpty();

            RuleFor(group => group.MailNickname)
                .NotEmpty();

            RuleFor(group => group.Owners)
                .NotEmpty();
        }
    }
}
