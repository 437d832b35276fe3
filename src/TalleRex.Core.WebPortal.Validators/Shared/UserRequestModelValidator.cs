/*
 * Validates a user request. Reason is always required, and the request type picks the contact
 * field: Other requires a well-formed email, and every other type requires a mobile number checked
 * by the Phone rule against the model's CountryCode.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Validators.Shared;

public class UserRequestModelValidator : AbstractValidator<UserRequestModel>
{
    public UserRequestModelValidator(ISystemController systemController)
    {
        RuleFor(model => model.Reason).NotEmpty();

        When(model => model.RequestType == UserRequestType.Other, () =>
        {
            RuleFor(model => model.Email)
                .NotEmpty()
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
                .WithMessage(ErrorMessages.EmailIncorrectFormat);
        }).Otherwise(() =>
        {
            RuleFor(model => model.Mobile)
                .NotEmpty()
                .Phone(systemController, model => model.CountryCode);
        });
    }
}
