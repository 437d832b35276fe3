/*
 * Validates a user's configurable profile fields against the mandatory-information policy carried
 * on the model. When a policy is present, each field is required only if its own flag is set, and
 * email and phone values get format checks. When no policy is present, a fixed set of four fields
 * is always required. The rules are registered once in the constructor and run every time the
 * validator runs.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class UserConfigurableFieldsForMandatoryInformationModelValidator : AbstractValidator<IUserConfigurableFieldsForMandatoryInformationModel>
{
    /// <summary>
    /// The system controller is only passed on to the phone rules, together with a selector for the
    /// user's country code.
    /// </summary>
    public UserConfigurableFieldsForMandatoryInformationModelValidator(ISystemController systemController)
    {
        When(
            user => user.Policy is not null,
            () =>
            {
                When(user => user.Policy.FirstNameRequired, () => RuleFor(user => user.FirstName).NotEmpty());
                When(user => user.Policy.LastNameRequired, () => RuleFor(user => user.LastName).NotEmpty());
                When(user => user.Policy.CompanyNameRequired, () => RuleFor(user => user.CompanyName).NotEmpty());
                When(user => user.Policy.SubscriberNumberRequired, () => RuleFor(user => user.SubscriberNumber).NotEmpty());
                // Each chained condition applies only to the validator just before it. As a
                // result, NotEmpty runs only when the policy requires a secondary email, and the
                // format match runs only on a non-empty value. An optional, blank secondary email
                // therefore passes.
                RuleFor(user => user.SecondaryEmail)
                    .NotEmpty()
                    .When(user => user.Policy.SecondaryEmailRequired, ApplyConditionTo.CurrentValidator)
                    .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
                    .WithMessage(ErrorMessages.EmailIncorrectFormat)
                    .When(x => !string.IsNullOrEmpty(x.SecondaryEmail), ApplyConditionTo.CurrentValidator);
                When(user => user.Policy.AddressRequired, () => RuleFor(user => user.Address).NotEmpty());
                When(user => user.Policy.CityRequired, () => RuleFor(user => user.City).NotEmpty());
                When(user => user.Policy.CountryRequired, () => RuleFor(user => user.Country).NotEmpty());
                When(user => user.Policy.StateRequired, () => RuleFor(user => user.State).NotEmpty());
                When(user => user.Policy.ZipRequired, () => RuleFor(user => user.Zip).NotEmpty());

                // The phone check runs only when a country with a non-empty code is set, because
                // the country code selector would dereference a null country. Phone numbers
                // without a country are not format-checked.
                RuleFor(user => user.PrimaryPhone)
                    .NotEmpty()
                    .When(user => user.Policy.PrimaryPhoneRequired, ApplyConditionTo.CurrentValidator)
                    .Phone(systemController, x => x.Country.Code)
                    .When(x => x.Country is not null && !string.IsNullOrEmpty(x.Country.Code), ApplyConditionTo.CurrentValidator);
                RuleFor(user => user.MobilePhone)
                    .NotEmpty()
                    .When(user => user.Policy.MobilePhoneRequired, ApplyConditionTo.CurrentValidator)
                    .Phone(systemController, x => x.Country.Code)
                    .When(x => x.Country is not null && !string.IsNullOrEmpty(x.Country.Code), ApplyConditionTo.CurrentValidator);
                RuleFor(user => user.Fax)
                    .NotEmpty()
                    .When(user => user.Policy.FaxRequired, ApplyConditionTo.CurrentValidator)
                    .Phone(systemController, x => x.Country.Code)
                    .When(x => x.Country is not null && !string.IsNullOrEmpty(x.Country.Code), ApplyConditionTo.CurrentValidator);
            })
            .Otherwise(() =>
            {
                // Without a policy, Country must be non-null, but its code is not checked here.
                RuleFor(user => user.FirstName).NotEmpty();
                RuleFor(user => user.LastName).NotEmpty();
                RuleFor(user => user.CompanyName).NotEmpty();
                RuleFor(user => user.Country).NotEmpty();
            });
    }
}
