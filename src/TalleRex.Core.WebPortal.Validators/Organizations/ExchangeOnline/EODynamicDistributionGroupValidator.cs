/*
 * Checks a dynamic distribution group form: display name required and at most 64 characters, alias
 * required, and a primary address that is both present and email-formatted.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using System;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

public class EODynamicDistributionGroupValidator : AbstractValidator<ExchangeOnlineDynamicDistributionGroupUi>
{
    public EODynamicDistributionGroupValidator(
        IStringLocalizer<EODynamicDistributionGroupValidator> localize)
    {
        // A null localizer stops construction with ArgumentNullException.
        if (localize == null)
        {
            throw new ArgumentNullException(nameof(localize));
        }

        RuleFor(model => model.DisplayName)
            .NotEmpty()
            .MaximumLength(64);

        RuleFor(model => model.Alias)
            .NotEmpty();

        // Kept as two rules: a null address yields only the required error, because the email
        // check lets null pass.
        RuleFor(model => model.PrimaryEmailAddress).NotEmpty();
        RuleFor(model => model.PrimaryEmailAddress).EmailAddress();
    }
}
