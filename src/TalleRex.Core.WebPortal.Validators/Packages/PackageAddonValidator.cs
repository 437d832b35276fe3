/*
 * Validates a package add-on: a plan must be selected, the quantity must be positive, a purchase
 * date must be given, and a ticket is demanded only when the add-on controller says tickets are
 * required.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Validators.Localization;

namespace TalleRex.Core.WebPortal.Validators.Packages;

public class PackageAddonValidator : AbstractValidator<PackageAddonInfoUi>
{
	public PackageAddonValidator(IPackageAddonsController packageAddonsProxy)
	{
		RuleFor(addon => addon.PlanId).GreaterThan(0).WithMessage("'{PropertyName}' must be selected");
		RuleFor(addon => addon.Quantity).GreaterThan(0);
		RuleFor(addon => addon.PurchaseDate).NotNull();

		RuleFor(x => x.Ticket).CustomAsync(async (value, context, _) =>
		{
			// The requirement is fetched each time this rule runs, and a null or empty ticket
			// fails only when it returns true.
			if (await packageAddonsProxy.IsAddonTicketRequired() && string.IsNullOrEmpty(value))
			{
				// Supplies the property name for the shared not-empty message.
				context.MessageFormatter.AppendPropertyName("Ticket");
				context.AddFailure(CustomLanguageManagerResource.NotEmptyValidator);
			}
		});
	}
}
