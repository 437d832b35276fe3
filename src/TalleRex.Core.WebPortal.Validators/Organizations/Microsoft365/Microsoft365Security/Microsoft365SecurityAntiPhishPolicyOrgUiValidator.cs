using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// The anti-phishing policy of one organization. Unlike the global policy
/// (Microsoft365SecurityAntiPhishPolicyUiValidator), recipients can be given here, so the Bcc and
/// Redirect actions are allowed, but each needs the recipients of its own action.
/// </summary>
public class Microsoft365SecurityAntiPhishPolicyOrgUiValidator : AbstractValidator<Microsoft365SecurityAntiPhishPolicyUi>
{
    private const string RecipientsRequired = "Bcc message and Redirect actions require recipients to be specified.";

    public Microsoft365SecurityAntiPhishPolicyOrgUiValidator()
    {
        When(x => x.EnableMailboxIntelligence && x.EnableMailboxIntelligenceProtection
                  && (x.MailboxIntelligenceProtectionAction == Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Bcc
                      || x.MailboxIntelligenceProtectionAction == Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Redirect), () =>
        {
            RuleFor(x => x.MailboxIntelligenceProtectionActionRecipients)
                .NotEmpty()
                .WithMessage(RecipientsRequired);
        });

        When(x => x.EnableTargetedDomainsProtection
                  && (x.TargetedDomainProtectionAction == Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Bcc
                      || x.TargetedDomainProtectionAction == Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Redirect), () =>
        {
            RuleFor(x => x.TargetedDomainActionRecipients)
                .NotEmpty()
                .WithMessage(RecipientsRequired);
        });

        When(x => x.EnableTargetedUserProtection
                  && (x.TargetedUserProtectionAction == Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Bcc
                      || x.TargetedUserProtectionAction == Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect), () =>
        {
            RuleFor(x => x.TargetedUserActionRecipients)
                .NotEmpty()
                .WithMessage(RecipientsRequired);
        });
    }
}
