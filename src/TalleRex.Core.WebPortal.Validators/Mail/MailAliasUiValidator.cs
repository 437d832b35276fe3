/*
 * Validates a mail alias by combining the shared service provider item rules with a check that
 * ForwardTo is present and accepted by MailAddressFormat.IsValid.
 */
#region

using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Validators.Shared;

#endregion

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class MailAliasUiValidator : AbstractValidator<MailAliasUi>
{
    public MailAliasUiValidator(
        IMailController mailController,
        IStringLocalizer<ServiceProviderItemUiValidator> loc,
        IStringLocalizer<TalleRex.Core.WebPortal.Validators.Shared.PrincipalNameValidator> principalNameLoc)
    {
        Include(new ServiceProviderItemUiValidator(mailController, loc, principalNameLoc));

        // Because of CascadeMode.Stop, an empty value reports only the NotEmpty failure, and the
        // format check is never run on it.
        this.RuleFor(model => model.ForwardTo)
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .Must(MailAddressFormat.IsValid).WithMessage(loc["InvalidEmailAddress"]);
    }
}
