/*
 * Requires a non-empty PrimaryKey on an AzureLogAnalyticsWorkspaceUi unless UseExistingPrimaryKey
 * is true.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class AzureLogAnalyticsWorkspaceUiValidator : AbstractValidator<AzureLogAnalyticsWorkspaceUi>
{
    public AzureLogAnalyticsWorkspaceUiValidator()
    {
        // With UseExistingPrimaryKey set, an empty or null key passes.
        RuleFor(model => model.PrimaryKey)
            .NotEmpty()
            .When(model => !model.UseExistingPrimaryKey);
    }
}
