namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// IncludedRecipients of New/Set-DynamicDistributionGroup: flags, several are written as "A, B".
/// </summary>
[Flags]
public enum ExchangeDynamicDistributionGroupRecipientsType
{
    None = 0,
    MailboxUsers = 1,
    Resources = 2,
    MailContacts = 4,
    MailGroups = 8,
    MailUsers = 16,
    AllRecipients = -1
}
