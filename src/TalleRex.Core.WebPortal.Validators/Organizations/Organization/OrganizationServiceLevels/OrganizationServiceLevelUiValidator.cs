/*
 * Validates a service level entered in the UI: its name is required, cannot be blank and is capped
 * at 255 characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.OrganizationServiceLevels;

public class OrganizationServiceLevelUiValidator : AbstractValidator<OrganizationServiceLevelUi>
{
	public OrganizationServiceLevelUiValidator()
	{
		RuleFor(x => x.Name)
			.NotEmpty()
			.MaximumLength(255);
	}
}
