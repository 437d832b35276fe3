namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's MailboxesController, called by the client through its proxy.
    /// </summary>
    public interface IMailboxesController
    {
        Task<string> GetMailboxSignatureName(int orgItemId, int mailboxId);

        Task<bool> ServiceLevelsEnabled(int packageId);

        Task<MailboxRow[]> GetExchangeServerMailboxesPaged(MailboxTablePagedFilter filter);

        Task<OrganizationUserUi[]> GetUsers(int orgItemId);

        Task CreateMailboxes(int orgItemId, int packageId, MailboxCreateUi model);

        Task CreateMailbox(MailboxCreateUi model);

        Task<MailboxDeleteUi> GetMailboxDeleteModel(int orgItemId, int packageId, int mailboxId);

        Task DeleteMailbox(int orgItemId, int mailboxId, MailboxDeleteUi model);

        Task<bool> GetForwardingEnabled(int orgItemId, int accountId);

        Task<ExchangeMailboxUsageAndLimitOnlyUi> GetExchangeMailboxUsage(int orgItemId, int mailboxId);

        Task<StorageUsageBreakdown> GetMailboxesStatistics(int orgItemId);

        Task CalculateOrganizationDiskspace(int orgItemId);
    }
}
