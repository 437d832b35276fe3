/*
 * Client-side proxy for FTP account operations, where each method of the FTP controller interface
 * becomes a POST to a route under Web/Ftp. A second overload of each method also forwards an
 * optional cancellation token and timeout. Single-id and single-account calls send the id or the
 * account object as the body itself. The list calls wrap their arguments in anonymous objects
 * whose member names come from the parameters, so renaming a parameter changes what Post receives.
 */
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Web
{
    public class FtpProxy : ProxyBase<IFtpController>, IFtpController
    {
        public FtpProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Uses PostNullable for the single account result, whereas the list methods below use
        /// Post&lt;T&gt;.
        /// </summary>
        public async Task<FtpAccountUi> GetFtpAccount(int accountId)
            => await PostNullable<FtpAccountUi>("Web/Ftp/GetFtpAccount", accountId);


        public async Task<FtpAccountUi> GetFtpAccount(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<FtpAccountUi>("Web/Ftp/GetFtpAccount", accountId, cancellationToken, timeout);


        public async Task<FtpAccountUi[]> GetFtpAccounts(int packageId, bool recursive)
            => await Post<FtpAccountUi[]>("Web/Ftp/GetFtpAccounts", new { packageId, recursive });


        public async Task<FtpAccountUi[]> GetFtpAccounts(int packageId, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<FtpAccountUi[]>("Web/Ftp/GetFtpAccounts", new { packageId, recursive }, cancellationToken, timeout);


        /// <summary>
        /// The filter object is nested inside the request next to packageId and recursive, so its
        /// own properties travel as a sub-object rather than at the top level.
        /// </summary>
        public async Task<TablePagedDataUi<FtpAccountUi>> GetFtpAccountsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive)
            => await Post<TablePagedDataUi<FtpAccountUi>>("Web/Ftp/GetFtpAccountsPagedList", new { packageId, filter, recursive });


        public async Task<TablePagedDataUi<FtpAccountUi>> GetFtpAccountsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TablePagedDataUi<FtpAccountUi>>("Web/Ftp/GetFtpAccountsPagedList", new { packageId, filter, recursive }, cancellationToken, timeout);


        /// <summary>
        /// The bool array is returned as received. The proxy does not compare its length with
        /// accountNames or pair entries with names.
        /// </summary>
        public async Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int serviceId)
            => await Post<bool[]>("Web/Ftp/GetFtpAccountsIsEnabledList", new { accountNames, serviceId });


        public async Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool[]>("Web/Ftp/GetFtpAccountsIsEnabledList", new { accountNames, serviceId }, cancellationToken, timeout);


        /// <summary>
        /// The whole FtpAccountUi is the body, unwrapped, and UpdateFtpAccount sends it the same
        /// way, so one object type serves both routes.
        /// </summary>
        public async Task AddFtpAccount(FtpAccountUi ftpAccount)
            => await Post("Web/Ftp/AddFtpAccount", ftpAccount);


        public async Task AddFtpAccount(FtpAccountUi ftpAccount, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Ftp/AddFtpAccount", ftpAccount, cancellationToken, timeout);


        public async Task UpdateFtpAccount(FtpAccountUi ftpAccount)
            => await Post("Web/Ftp/UpdateFtpAccount", ftpAccount);


        public async Task UpdateFtpAccount(FtpAccountUi ftpAccount, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Ftp/UpdateFtpAccount", ftpAccount, cancellationToken, timeout);


        /// <summary>
        /// Delete and Detach take the same account id and differ only in route. Calling the wrong
        /// one sends the id to the other endpoint, and nothing here tells them apart.
        /// </summary>
        public async Task DeleteFtpAccount(int accountId)
            => await Post("Web/Ftp/DeleteFtpAccount", accountId);


        public async Task DeleteFtpAccount(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Ftp/DeleteFtpAccount", accountId, cancellationToken, timeout);


        public async Task DetachFtpAccount(int accountId)
            => await Post("Web/Ftp/DetachFtpAccount", accountId);


        public async Task DetachFtpAccount(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Ftp/DetachFtpAccount", accountId, cancellationToken, timeout);
    }
}
