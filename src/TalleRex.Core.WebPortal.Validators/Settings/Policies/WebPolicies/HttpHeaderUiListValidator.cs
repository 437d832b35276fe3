/*
 * Rejects a custom header list in which two entries share both the same key and the same SSL-only
 * flag.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.WebPolicies
{
    public class HttpHeaderUiListValidator : AbstractValidator<List<HttpHeaderUi>>
    {
        public HttpHeaderUiListValidator()
        {
            // Grouping on the key and SslOnly pair lets a key appear twice only with different
            // flags: X true plus X false passes, but two X entries both true fail. Keys compare
            // case-sensitively, and empty lists are skipped.
            RuleFor(model => model)
                .Must(headers => !headers
                    .GroupBy(x => new { x.Key, x.SslOnly })
                    .Any(x => x.Count() > 1)
                )
                .When(headers => headers.Any())
                .WithMessage("Custom headers have duplicate keys. Non-unique keys are allowed if one of they is for SSL and the other one is for non SSL.");
        }
    }
}
