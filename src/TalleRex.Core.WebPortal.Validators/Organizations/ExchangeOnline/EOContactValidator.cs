/*
 * Checks a contact: DisplayName must be non-empty, and PrimaryEmailAddress must be in email
 * format, though a null address passes that check.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline
{
    public class EOContactValidator : AbstractValidator<EOContact>
    {
        public EOContactValidator()
        {
            RuleFor(i => i.DisplayName).NotEmpty();
            RuleFor(i => i.PrimaryEmailAddress).EmailAddress();
        }
    }
}
