/*
 * Requires a display name, alias and primary email address for a dynamic distribution group, and
 * checks the format of the address.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class DynamicDistributionGroupValidator : AbstractValidator<DynamicDistributionGroupUi>
{
    public DynamicDistributionGroupValidator()
    {
        RuleFor(model => model.DisplayName).NotEmpty();
        RuleFor(model => model.Alias).NotEmpty();
        // These are two separate rules on the address: an empty value fails NotEmpty, while
        // EmailAddress only judges non-empty values.
        RuleFor(model => model.PrimaryEmailAddress).NotEmpty();
        RuleFor(model => model.PrimaryEmailAddress).EmailAddress();
    }
}
