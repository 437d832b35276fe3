namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Who owns a mailbox plan and whether it is a default one (ExchangeMailboxPlan.MailboxPlanType).
/// </summary>
public enum ExchangeMailboxPlanType
{
    Administrator,
    Reseller,
    ResellerDefault,
    OrganizationDefault
}
