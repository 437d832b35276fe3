/*
 * Validates mailbox creation input and hands the nested user model to the injected user-creation
 * validator.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer
{
    public class CreateMailboxValidator : AbstractValidator<MailboxCreateUi>
    {
        public CreateMailboxValidator(OrgUserCreationModelValidator userCreationModelValidator)
        {
            // Only the CreateNew option runs the nested user checks; any other option leaves
            // UserModel unvalidated.
            When(c => c.MailboxCreateUserOption == MailboxCreateUserOption.CreateNew, () =>
            {
                RuleFor(d => d.UserModel).SetValidator(userCreationModelValidator);
            });
        }
    }
}
