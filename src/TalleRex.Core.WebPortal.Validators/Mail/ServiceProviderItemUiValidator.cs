/*
 * Validates the principal name of a mail item that is being created, checking its format and that
 * no existing mail object in the package already uses it. For each new item it compares the full
 * name with domain against the package's mail accounts, groups, forwardings and lists.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Validators.Attributes;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Mail;

public class ServiceProviderItemUiValidator : AbstractValidator<ServiceProviderItemUi>
{
    private const string MailAlreadyInUse = "MailAlreadyInUse";

    public ServiceProviderItemUiValidator(IMailController mailController,
        IStringLocalizer<ServiceProviderItemUiValidator> loc,
        IStringLocalizer<PrincipalNameValidator> principalNameLoc)
    {
        // An Id of zero marks a new item, so an item that already exists skips these checks.
        When(model => model.Id == 0, () =>
        {
            // The mail local-part pattern is applied first, then the async uniqueness lookups run.
            RuleFor(model => model.PrincipalName)
                .SetValidator(new PrincipalNameValidator(
                    principalNameLoc,
                    nameRegex: RegexPatterns.MailLocalPartRegex()))
                .CustomAsync(async (principalName, context, _) =>
                {
                    // Each of the four collections is checked on its own, so a name found in more
                    // than one adds the same message again.
                    if (Array.Exists(await mailController.GetMailAccounts(context.InstanceToValidate.PackageId, true),
                            x => x.PrincipalName.NameWithDomain == principalName.NameWithDomain))
                    {
                        context.AddFailure(loc[MailAlreadyInUse]);
                    }

                    if (Array.Exists(await mailController.GetMailGroups(context.InstanceToValidate.PackageId, true), 
                            x => x.PrincipalName.NameWithDomain == principalName.NameWithDomain))
                    {
                        context.AddFailure(loc[MailAlreadyInUse]);
                    }

                    if (Array.Exists(await mailController.GetMailForwardings(context.InstanceToValidate.PackageId, true), 
                            x => x.PrincipalName.NameWithDomain == principalName.NameWithDomain))
                    {
                        context.AddFailure(loc[MailAlreadyInUse]);
                    }

                    if (Array.Exists(await mailController.GetMailLists(context.InstanceToValidate.PackageId, true),
                            x => x.PrincipalName.NameWithDomain == principalName.NameWithDomain))
                    {
                        context.AddFailure(loc[MailAlreadyInUse]);
                    }
                });
        });
    }
}
