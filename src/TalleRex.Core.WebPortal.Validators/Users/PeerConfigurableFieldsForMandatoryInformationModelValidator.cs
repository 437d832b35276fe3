/*
 * Validates a user's mandatory-information model against an optional policy of per-field
 * requirements. When a policy is present, each name, e-mail, address and phone field is required
 * only if its policy flag is set. Without a policy, first and last name are always required and
 * the address goes to a shared address-and-phone validator. The system controller is handed to the
 * phone checks and that validator.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Users
{
  public class PeerConfigurableFieldsForMandatoryInformationModelValidator : AbstractValidator<IPeerConfigurableFieldsForMandatoryInformationModel>
  {
    public PeerConfigurableFieldsForMandatoryInformationModelValidator(ISystemController systemController)
    {
      When(user => user.Policy != null, () =>
      {
        When(user => user.Policy.FirstNameRequired, () => { RuleFor(user => user.FirstName).NotEmpty(); });
        When(user => user.Policy.LastNameRequired, () => { RuleFor(user => user.LastName).NotEmpty(); });
        When(user => user.Policy.CompanyNameRequired, () => { RuleFor(user => user.CompanyName).NotEmpty(); });
        // Each When here uses ApplyConditionTo.CurrentValidator, so it gates only the validator
        // just before it. NotEmpty runs only when the policy requires a secondary e-mail, while
        // the pattern runs whenever a value is present, so an optional but malformed address still
        // fails.
        RuleFor(user => user.SecondaryEmail).NotEmpty().When(user => user.Policy.SecondaryEmailRequired, ApplyConditionTo.CurrentValidator)
          .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$").WithMessage(ErrorMessages.EmailIncorrectFormat)
          .When(x => !string.IsNullOrEmpty(x.SecondaryEmail), ApplyConditionTo.CurrentValidator);

        When(user => user.Policy.AddressRequired, () => { RuleFor(user => user.UserAddress.Address).NotEmpty(); });
        When(user => user.Policy.CityRequired, () => { RuleFor(user => user.UserAddress.City).NotEmpty(); });
        When(user => user.Policy.CountryRequired, () => { RuleFor(user => user.UserAddress.Country).NotEmpty(); });
        When(user => user.Policy.StateRequired, () => { RuleFor(user => user.UserAddress.State).NotEmpty(); });
        When(user => user.Policy.ZipRequired, () => { RuleFor(user => user.UserAddress.ZipCode).NotEmpty(); });
        // The phone format check uses UserAddress.Country and runs only when that country is not
        // blank. For example, with PrimaryPhoneRequired false, a number and a blank country, the
        // number gets no check at all.
        RuleFor(user => user.UserAddress.PhoneNumber).NotEmpty().When(user => user.Policy.PrimaryPhoneRequired, ApplyConditionTo.CurrentValidator)
          .Phone(systemController, x => x.UserAddress.Country).When(x => !string.IsNullOrWhiteSpace(x.UserAddress.Country), ApplyConditionTo.CurrentValidator);
        RuleFor(user => user.UserAddress.SecondaryPhone).NotEmpty().When(user => user.Policy.MobilePhoneRequired, ApplyConditionTo.CurrentValidator)
          .Phone(systemController, x => x.UserAddress.Country).When(x => !string.IsNullOrWhiteSpace(x.UserAddress.Country), ApplyConditionTo.CurrentValidator);
        RuleFor(user => user.UserAddress.Fax).NotEmpty().When(user => user.Policy.FaxRequired, ApplyConditionTo.CurrentValidator)
          .Phone(systemController, x => x.UserAddress.Country).When(x => !string.IsNullOrWhiteSpace(x.UserAddress.Country), ApplyConditionTo.CurrentValidator);
      }).Otherwise(() =>
      {
        RuleFor(user => user.FirstName).NotEmpty();
        RuleFor(user => user.LastName).NotEmpty();
        // Without a policy, an empty or null secondary e-mail passes, because the pattern
        // runs only when a value is present.
        RuleFor(user => user.SecondaryEmail).Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")
          .When(x => !string.IsNullOrEmpty(x.SecondaryEmail), ApplyConditionTo.CurrentValidator);
        // Without a policy, every address and phone rule comes from AddressWithPhonesUiValidator
        // rather than from per-field flags.
        RuleFor(user => user.UserAddress).SetValidator(new AddressWithPhonesUiValidator(systemController));
      });
    }
  }
}
