/*
 * Checks edits to a distribution list's general settings; the error texts for the manager and
 * journaling rules come from the injected localizer.
 */
using System.Linq;
using FluentValidation;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class DistributionListGeneralSettingsValidator : AbstractValidator<DistributionListEditGeneralUi>
{
    public DistributionListGeneralSettingsValidator(IStringLocalizer<DistributionListGeneralSettingsValidator> localizer)
    {
        RuleFor(model => model.DisplayName).NotEmpty();
        // Fails when ManagerAccount is null or has no elements; Any comes from System.Linq.
        RuleFor(model => model.ManagerAccount).Must(m => m != null && m.Any()).WithMessage(localizer["ManagedByNotSelected"]);
        
        // The journaling rule id must be positive only when journaling is shown, so 0 passes while
        // it is hidden and fails while it is visible.
        When(model => model.JournalingVisible, () =>
        {
            RuleFor(model => model.JournalingRuleId).GreaterThan(0).WithMessage(localizer["JournalingRuleNotSelected"]);
        });
    }
}
