/*
 * Rejects ActiveSync mailbox policy input whose refresh interval falls outside 0 to 14400 or whose
 * failed-password limit falls outside 4 to 16.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer;

public class ActiveSyncMailboxPolicyValidator : AbstractValidator<ActiveSyncMailboxPolicyUi>
{
    public ActiveSyncMailboxPolicyValidator()
    {
        RuleFor(c => c.RefreshInterval).InclusiveBetween(0, 14400);
        // Both bounds are inclusive, so 4 and 16 pass while 3 fails.
        RuleFor(c => c.MaxPasswordFailedAttempts).InclusiveBetween(4, 16);
    }
}
