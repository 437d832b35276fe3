/*
 * Rejects a check-in with no customer, using the localized message stored under the key
 * CustomerIsNull.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Dto.CheckIn;

namespace TalleRex.Core.WebPortal.Validators.CheckIn;

public class CheckInModelValidator : AbstractValidator<AddCheckInModel>
{
	public CheckInModelValidator(IStringLocalizer<CheckInModelValidator> localize)
	{
		RuleFor(x => x.Customer).NotNull().WithMessage(localize["CustomerIsNull"]);
	}
}
