/*
 * Validates a mail group by combining the shared service provider item rules with a check of the
 * member addresses. Every member that MailAddressFormat.Invalid rejects is gathered into one
 * failure.
 */
#region

using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Validators.Shared;

#endregion

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class MailGroupUiValidator : AbstractValidator<MailGroupUi>
{
    public MailGroupUiValidator(
        IMailController mailController,
        IStringLocalizer<ServiceProviderItemUiValidator> loc,
        IStringLocalizer<TalleRex.Core.WebPortal.Validators.Shared.PrincipalNameValidator> principalNameLoc)
    {
        Include(new ServiceProviderItemUiValidator(mailController, loc, principalNameLoc));

        this.RuleFor(model => model.Members)
            .Custom((members, context) =>
                    {
                        // One failure lists all bad members together; for example, two rejected
                        // addresses appear as "x, y" inside the localized InvalidMemberAddresses
                        // text.
                        var invalidEmails = MailAddressFormat.Invalid(members);
                        if (invalidEmails.Length > 0)
                        {
                            context.AddFailure(string.Format(loc["InvalidMemberAddresses"].Value, string.Join(", ", invalidEmails)));
                        }
                    });
    }
}
