/*
 * Applies the rules of UserRequestModelValidator, given the same system controller, to a
 * PeerResetPasswordRequestModel, adding nothing else.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Passwords;

namespace TalleRex.Core.WebPortal.Validators.Shared;

    public class PeerResetPasswordRequestModelValidator : AbstractValidator<PeerResetPasswordRequestModel>
    {
        public PeerResetPasswordRequestModelValidator(ISystemController systemController)
        {
            Include(new UserRequestModelValidator(systemController));
        }
    }
