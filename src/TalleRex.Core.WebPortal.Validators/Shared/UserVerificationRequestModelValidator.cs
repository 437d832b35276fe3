/*
 * Validates a UserVerificationRequestModel. Reason is always required. Unless SimpleValidation is
 * set, the request type selects a second check: an Email request needs a well-formed email, and a
 * Mobile request needs a phone number valid for the model's CountryCode.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Validators.Shared;

    public class UserVerificationRequestModelValidator : AbstractValidator<UserVerificationRequestModel>
    {
        public UserVerificationRequestModelValidator(ISystemController systemController)
        {
            RuleFor(model => model.Reason)
                .NotEmpty();

            When(model => model.RequestType == UserRequestType.Email && !model.SimpleValidation, () =>
            {
                RuleFor(model => model.Email)
                    .NotEmpty()
                    .When(m => !m.SimpleValidation)
                    .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
                    .WithMessage(ErrorMessages.EmailIncorrectFormat);
            });

            When(model => model.RequestType == UserRequestType.Mobile && !model.SimpleValidation, () =>
            {
                RuleFor(model => model.Mobile)
                    .NotEmpty()
                    .Phone(systemController, model => model.CountryCode);
            });
        }
    }
