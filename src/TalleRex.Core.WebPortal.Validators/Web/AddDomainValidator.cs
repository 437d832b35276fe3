/*
 * Checks that a new domain name is a dotted host name before it is added.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Validators.Web
{
    /// <summary>
    /// DTO validator for addin a new domain
    /// </summary>
    public class AddDomainValidator : AbstractValidator<AddDomainUi>
    {
        public AddDomainValidator()
        {
            // The whole name must be 4–253 chars. Each label is 1–63 letters, digits or hyphens,
            // not starting or ending with a hyphen. The final label is 2–63 letters, e.g. "ab.io".
            RuleFor(i => i.DomainName)
                .Matches(@"(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\.)+[a-zA-Z]{2,63}$)")
                .WithMessage(ErrorMessages.InvalidDomain);
        }
    }
}
