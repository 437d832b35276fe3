namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeAccountArchivesController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeAccountArchivesController
    {
        Task<ExchangeAccountArchiveUi[]> GetExchangeAccountArchives(int orgItemId, int accountId);

        Task<Uri> GetDownloadUri(int packageId, int orgItemId, int accountId, int id, string fileName, bool isAzureBlobLocation);

        Task DeleteMailboxArchive(int packageId, int orgItemId, int accountId, int archiveId);

        Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId);

        Task<bool> IsExportOnlineMailboxVisible(int orgItemId, string upn);

        Task<bool> IsExportOnlineArchiveMailboxVisible(int orgItemId, string upn);

        Task ExportMailbox(int orgItemId, int packageId, int accountId, string upn, string archivesLink, ExchangeAccountStatusUi status);

        Task ResetAccountState(string upn);
    }
}
