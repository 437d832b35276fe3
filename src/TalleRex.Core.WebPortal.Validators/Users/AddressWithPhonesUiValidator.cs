/*
 * Checks the phone fields of an address only when it has a country, since the shared Phone rule is
 * given the record's Country; with a null or empty Country, no phone field is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class AddressWithPhonesUiValidator : AbstractValidator<AddressWithPhonesUi>
{
	public AddressWithPhonesUiValidator(ISystemController systemController)
	{
		When(x => !string.IsNullOrEmpty(x.Country), () =>
		{
			// The same rule, tied to the same Country, covers all four number fields.
			RuleFor(x => x.PhoneNumber).Phone(systemController, x => x.Country);
			RuleFor(x => x.PhoneNumber2).Phone(systemController, x => x.Country);
			RuleFor(x => x.SecondaryPhone).Phone(systemController, x => x.Country);
			RuleFor(x => x.Fax).Phone(systemController, x => x.Country);
		});
	}
}
