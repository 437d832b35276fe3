/*
 * Checks a URL rewrite rule: Name and Pattern must not be empty, and ActionUrl is needed only for
 * Redirect and Rewrite actions.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class UrlRewriteRuleValidator : AbstractValidator<UrlRewriteRuleUi>
{
    public UrlRewriteRuleValidator(IStringLocalizer<UrlRewriteRuleValidator> localize)
    {
        RuleFor(i => i.Name).NotEmpty();
        RuleFor(i => i.Pattern).NotEmpty();

        // The lambda's pattern parameter holds the ActionUrl value, not the Pattern field; any
        // other ActionType lets an empty ActionUrl pass.
        RuleFor(i => i.ActionUrl).Custom((pattern, context) =>
        {
            if (context.InstanceToValidate.ActionType == UrlRewriteActionTypesUi.Redirect
                || context.InstanceToValidate.ActionType == UrlRewriteActionTypesUi.Rewrite)
            {
                if (string.IsNullOrEmpty(pattern))
                {
                    // The failure text is looked up in the localizer under the key
                    // ActionUrlIsEmptyError.
                    context.AddFailure(localize["ActionUrlIsEmptyError"]);
                }
            }
        });

    }
}
