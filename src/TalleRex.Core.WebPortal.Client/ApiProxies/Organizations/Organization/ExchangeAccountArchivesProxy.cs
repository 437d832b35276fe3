using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Client proxy for IExchangeAccountArchivesController, covering archive listing, download links,
/// deletion and mailbox export. Each operation has two overloads, one without and one with
/// cancellation and timeout. Both overloads must post to the same route with the same payload
/// shape.
/// </summary>
public class ExchangeAccountArchivesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IExchangeAccountArchivesController>(httpClientFactory, navigationManager), IExchangeAccountArchivesController
{
    /// <summary>
    /// GetExchangeAccountArchives
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountArchiveUi[]> GetExchangeAccountArchives(int orgItemId, int accountId)
        => await Post<ExchangeAccountArchiveUi[]>("Organizations/Organization/ExchangeAccountArchives/GetExchangeAccountArchives", new{orgItemId,accountId});

    /// <summary>
    /// GetExchangeAccountArchives
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountArchiveUi[]> GetExchangeAccountArchives(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountArchiveUi[]>("Organizations/Organization/ExchangeAccountArchives/GetExchangeAccountArchives", new{orgItemId,accountId}, cancellationToken, timeout);

    /// <summary>
    /// Get direct link storage to the file
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="id"></param>
    /// <param name="fileName"></param>
    /// <param name="isAzureBlobLocation"></param>
    /// <returns></returns>
    public async Task<Uri> GetDownloadUri(int packageId, int orgItemId, int accountId, int id, string fileName, bool isAzureBlobLocation)
        => await Post<Uri>("Organizations/Organization/ExchangeAccountArchives/GetDownloadUri", new{packageId,orgItemId,accountId,id,fileName,isAzureBlobLocation});

    /// <summary>
    /// Get direct link storage to the file
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="id"></param>
    /// <param name="fileName"></param>
    /// <param name="isAzureBlobLocation"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<Uri> GetDownloadUri(int packageId, int orgItemId, int accountId, int id, string fileName, bool isAzureBlobLocation, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Uri>("Organizations/Organization/ExchangeAccountArchives/GetDownloadUri", new{packageId,orgItemId,accountId,id,fileName,isAzureBlobLocation}, cancellationToken, timeout);

    /// <summary>
    /// Delete mailbox archive
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="archiveId"></param>
    /// <returns></returns>
    public async Task DeleteMailboxArchive(int packageId, int orgItemId, int accountId, int archiveId)
        => await Post("Organizations/Organization/ExchangeAccountArchives/DeleteMailboxArchive", new{packageId,orgItemId,accountId,archiveId});

    /// <summary>
    /// Delete mailbox archive
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="archiveId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task DeleteMailboxArchive(int packageId, int orgItemId, int accountId, int archiveId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ExchangeAccountArchives/DeleteMailboxArchive", new{packageId,orgItemId,accountId,archiveId}, cancellationToken, timeout);

    /// <summary>
    /// Get exchange account detail
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
        => await Post<ExchangeAccountUi>("Organizations/Organization/ExchangeAccountArchives/GetExchangeAccount", new{orgItemId,accountId});

    /// <summary>
    /// Get exchange account detail
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountUi>("Organizations/Organization/ExchangeAccountArchives/GetExchangeAccount", new{orgItemId,accountId}, cancellationToken, timeout);

    /// <summary>
    /// IsExportOnlineMailboxVisible
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="upn"></param>
    /// <returns></returns>
    public async Task<bool> IsExportOnlineMailboxVisible(int orgItemId, string upn)
        => await Post<bool>("Organizations/Organization/ExchangeAccountArchives/IsExportOnlineMailboxVisible", new{orgItemId,upn});

    /// <summary>
    /// IsExportOnlineMailboxVisible
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="upn"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<bool> IsExportOnlineMailboxVisible(int orgItemId, string upn, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/ExchangeAccountArchives/IsExportOnlineMailboxVisible", new{orgItemId,upn}, cancellationToken, timeout);

    /// <summary>
    /// IsExportOnlineArchiveMailboxVisible
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="upn"></param>
    /// <returns></returns>
    public async Task<bool> IsExportOnlineArchiveMailboxVisible(int orgItemId, string upn)
        => await Post<bool>("Organizations/Organization/ExchangeAccountArchives/IsExportOnlineArchiveMailboxVisible", new{orgItemId,upn});

    /// <summary>
    /// IsExportOnlineArchiveMailboxVisible
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="upn"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<bool> IsExportOnlineArchiveMailboxVisible(int orgItemId, string upn, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/ExchangeAccountArchives/IsExportOnlineArchiveMailboxVisible", new{orgItemId,upn}, cancellationToken, timeout);

    /// <summary>
    /// ExportMailbox
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="packageId"></param>
    /// <param name="accountId"></param>
    /// <param name="upn"></param>
    /// <param name="archivesLink"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    public async Task ExportMailbox(int orgItemId, int packageId, int accountId, string upn, string archivesLink, ExchangeAccountStatusUi status)
        => await Post("Organizations/Organization/ExchangeAccountArchives/ExportMailbox", new{orgItemId,packageId,accountId,upn,archivesLink,status});

    /// <summary>
    /// ExportMailbox
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="packageId"></param>
    /// <param name="accountId"></param>
    /// <param name="upn"></param>
    /// <param name="archivesLink"></param>
    /// <param name="status"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task ExportMailbox(int orgItemId, int packageId, int accountId, string upn, string archivesLink, ExchangeAccountStatusUi status, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ExchangeAccountArchives/ExportMailbox", new{orgItemId,packageId,accountId,upn,archivesLink,status}, cancellationToken, timeout);

    /// <summary>
    /// ResetAccountState
    /// </summary>
    /// <param name="upn"></param>
    /// <returns></returns>
    public async Task ResetAccountState(string upn)
        => await Post("Organizations/Organization/ExchangeAccountArchives/ResetAccountState", upn);

    /// <summary>
    /// ResetAccountState
    /// </summary>
    /// <param name="upn"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task ResetAccountState(string upn, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ExchangeAccountArchives/ResetAccountState", upn, cancellationToken, timeout);

}
