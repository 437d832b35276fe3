/*
 * Rejects anti-phish policy settings from the UI whose protection actions would need recipient
 * lists, which are not available at the global policy level. Each of the three protection features
 * is checked only when it is enabled, and its chosen action must be neither Bcc nor Redirect.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365.Microsoft365Security
{
    public class Microsoft365SecurityAntiPhishPolicyUiValidator: AbstractValidator<Microsoft365SecurityAntiPhishPolicyUi>
    {
        public Microsoft365SecurityAntiPhishPolicyUiValidator()
        {
            // Mailbox intelligence protection is checked only when both the base feature and its
            // protection flag are on. With either flag off, any action passes, including Bcc or
            // Redirect.
            When(x => x.EnableMailboxIntelligence && x.EnableMailboxIntelligenceProtection, () =>
            {
                RuleFor(x => x.MailboxIntelligenceProtectionAction)
                    .Must(v => v != Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Bcc
                                && v != Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Redirect)
                    .WithMessage("Bcc message and Redirect actions require recipients to be specified, which is not supported at the global policy level. Please select a different action.");
            });

            // This is the same rule for targeted domains, applied only when that protection is
            // enabled. Each feature has its own enum, so each check compares against that enum's
            // Bcc and Redirect members.
            When(x => x.EnableTargetedDomainsProtection, () =>
            {
                RuleFor(x => x.TargetedDomainProtectionAction)
                    .Must(v => v != Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Bcc
                                && v != Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Redirect)
                    .WithMessage("Bcc message and Redirect actions require recipients to be specified, which is not supported at the global policy level. Please select a different action.");
            });

            When(x => x.EnableTargetedUserProtection, () =>
            {
                RuleFor(x => x.TargetedUserProtectionAction)
                    .Must(v => v != Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Bcc
                                && v != Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect)
                    .WithMessage("Bcc message and Redirect actions require recipients to be specified, which is not supported at the global policy level. Please select a different action.");
            });
        }
    }
}
