/*
 * Validates new-contact input: Name must be non-empty and Email must look like an address, though
 * a null Email passes the format check.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline
{
    public class EOCreateContactValidator : AbstractValidator<EOCreateContact>
    {
        public EOCreateContactValidator()
        {
            RuleFor(i => i.Name).NotEmpty();
            RuleFor(i => i.Email).EmailAddress();
        }  
    }
}
