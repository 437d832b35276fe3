/*
 * Validates a new distribution list; the name and managed-by checks depend on the display name,
 * and the journaling check depends on journaling visibility.
 */
using System.Linq;
using FluentValidation;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class DistributionListValidator : AbstractValidator<DistributionListCreateUi>
{
    public DistributionListValidator(IStringLocalizer<DistributionListValidator> localizer)
    {
        RuleFor(model => model.DisplayName).NotEmpty();
        
        // With an empty display name only that one error is reported; Name and ManagedBy are
        // checked once a display name is present.
        When(model => !string.IsNullOrEmpty(model.DisplayName), () =>
        {
            RuleFor(model => model.Name).NotEmpty();
            RuleFor(model => model.ManagedBy).Must(m => m != null && m.Any()).WithMessage(localizer["ManagedByNotSelected"]);
        });
        
        When(model => model.JournalingVisible, () =>
        {
            // As in the general settings validator, 0 or a negative id fails while journaling is
            // visible.
            RuleFor(model => model.JournalingRuleId).GreaterThan(0).WithMessage(localizer["JournalingRuleNotSelected"]);
        });
    }
}
