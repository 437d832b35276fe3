/*
 * Validates a PrincipalName made of a name and a domain, collecting every failure rather than
 * stopping at the first. The name must be non-empty and match the given regex, or the default
 * domain-name pattern when none is given. When a limit is passed, the name must also fit within
 * it. The domain must be non-empty.
 */
using System.Text.RegularExpressions;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.Extensions.Localization;
using PrincipalName = TalleRex.Core.WebPortal.Dto.Shared.PrincipalName;

namespace TalleRex.Core.WebPortal.Validators.Shared;

public class PrincipalNameValidator : AbstractValidator<PrincipalName>
{
    public PrincipalNameValidator(
        IStringLocalizer<PrincipalNameValidator> loc,
        int? hostNameMaxLength = null,
        Regex nameRegex = null)
    {
        var effectiveNameRegex = nameRegex ?? Attributes.RegexPatterns.DomainNameRegex();

        RuleFor(model => model)
            .Custom((model, context) =>
            {
                if (!string.IsNullOrEmpty(model.Name))
                {
                    if (!effectiveNameRegex.IsMatch(model.Name))
                    {
                        context.AddFailure(loc["NameIncorrectFormat"]);
                    }
                    // A null limit turns the length check off.
                    if (hostNameMaxLength != null && model.Name.Length > hostNameMaxLength)
                    {
                        // Gives the message formatter the limit under the name MaxElements before
                        // the localized failure is added.
                        context.MessageFormatter.AppendArgument("MaxElements", hostNameMaxLength.Value);
                        context.AddFailure(loc["NameTooLong"]);
                    }
                }
                else
                {
                    context.AddFailure(loc["NameNotEmpty"]);
                }

                // Checked independently of the name, so an empty name and an empty domain give two
                // failures.
                if (string.IsNullOrEmpty(model.Domain))
                {
                    context.AddFailure(loc["SelectDomain"]);
                }
            });
    }
}
