/*
 * Validates a user edit by checking only Address, with the shared address-with-phones validator
 * built from the system controller.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserEditModelValidator : AbstractValidator<UserEditModel>
{
    public UserEditModelValidator(ISystemController systemController)
    {
        RuleFor(x => x.Address).SetValidator(new AddressWithPhonesUiValidator(systemController));
    }
}
