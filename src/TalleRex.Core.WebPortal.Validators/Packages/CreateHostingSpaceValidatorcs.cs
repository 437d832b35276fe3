/*
 * Every new hosting space needs a plan, and it needs a well-formed domain name and a service level
 * only when space resources and a hosted organization are both being created.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Validators.Packages;

public class CreateHostingSpaceValidatorcs : AbstractValidator<HostingSpaceCreateUi>
{
	public CreateHostingSpaceValidatorcs()
	{
		When(x => x.CreateSpaceResources == true && x.CreateHostedOrganization == true, () =>
		{
			// The pattern allows 4 to 253 characters in all, with labels of 1 to 63 characters
			// that do not start or end with a hyphen. Stop keeps an empty domain from also getting
			// the format error.
			RuleFor(model => model.DomainName)
				.Cascade(CascadeMode.Stop)
				.NotEmpty()
				.Matches("(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\\.)+[a-zA-Z]{2,63}$)")
				.WithMessage(ErrorMessages.InvalidDomain);

			RuleFor(model => model.OrganizationServiceLevelId).NotNull();
		});

		RuleFor(x => x.PlanId).NotNull();
	}
}
