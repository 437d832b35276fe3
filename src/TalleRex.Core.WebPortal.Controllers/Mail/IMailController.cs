namespace TalleRex.Core.WebPortal.Controllers.Mail
{

    using TalleRex.Core.WebPortal.Dto.Domain;
    using TalleRex.Core.WebPortal.Dto.Mail;
    using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
    using TalleRex.Core.WebPortal.Dto.Mail.Lists;
    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's MailController, called by the client through its proxy.
    /// </summary>
    public interface IMailController
    {
        Task<MailDomainUi[]> GetMailDomains(int packageId, bool recursive);

        Task<MailDomainUi> GetMailDomain(int domainId);

        Task<DomainUi[]> GetMailDomainPointers(int domainId);

        Task DeleteMailDomainPointer(int domainId, int pointerId);

        Task<MailAccountUi[]> GetMailAccounts(int packageId, bool recursive);

        Task<MailAliasUi[]> GetMailForwardings(int packageId, bool recursive);

        Task UpdateMailDomain(MailDomainUi mailDomainUi);

        Task DeleteMailDomain(int domainId);

        Task AddMailDomainPointer(int mailDomainId, int domainId);

        Task<string> GetDkimCert(int domainId);

        Task EnableDkimSigning(int domainId, int packageId);

        Task DisableDkimSigning(int domainId, int packageId);

        Task<MailListUi> GetMailList(int itemId);

        Task UpdateMailList(MailListUi mailList);

        Task AddMailList(MailListUi mailList);

        Task<MailGroupUi[]> GetMailGroups(int packageId, bool recursive);

        Task DeleteMailList(int itemId);

        Task<MailAliasUi> GetMailForwarding(int itemId);

        Task UpdateMailForwarding(MailAliasUi mailAlias);

        Task AddMailForwarding(MailAliasUi mailAlias);

        Task<MailListUi[]> GetMailLists(int packageId, bool recursive);

        Task DeleteMailForwarding(int itemId);

        Task<MailGroupUi> GetMailGroup(int itemId);

        Task UpdateMailGroup(MailGroupUi mailGroup);

        Task AddMailGroup(MailGroupUi mailGroup);

        Task DeleteMailGroup(int itemId);

        Task<MailAccountUi?> GetMailAccount(int itemId);

        Task UpdateMailAccount(MailAccountUi mailAccount);

        Task AddMailAccount(MailAccountUi mailAccount);

        Task DeleteMailAccount(int itemId);
    }
}
