/*
 * Validates an ActiveUserResetPasswordRequestModel purely by including all rules of
 * UserRequestModelValidator, built with the same system controller. It adds no rules of its own.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Validators.Shared;

    public class ActiveUserResetPasswordRequestModelValidator : AbstractValidator<ActiveUserResetPasswordRequestModel>
    {
        public ActiveUserResetPasswordRequestModelValidator(ISystemController systemController)
        {
            Include(new UserRequestModelValidator(systemController));
        }
    }
