/*
 * Exposes FTP site and account operations as async methods by forwarding each call to one
 * esFtpServersController built from the supplied IFtpServerController. Most methods run the
 * controller's synchronous call on a thread-pool thread through Task.Run and return its result
 * unchanged. GetFtpAccountsIsEnabledListAsync instead awaits the controller's own awaitable
 * result. The wrapper keeps no state besides that controller and imposes no call order.
 */
using TalleRex.EnterpriseServer.Code.FtpServers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.FTP;
using System.Data;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with FTP Servers
    /// </summary>
    public class esFtpServers
    {
        /// <summary>
        /// Created once in the constructor and shared by every method, so concurrent async calls
        /// reach the same controller with no locking here.
        /// </summary>
        private readonly esFtpServersController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="ftpServerController">Instance of IFtpServerController</param>
        public esFtpServers(IFtpServerController ftpServerController)
        {
            _base = new esFtpServersController(ftpServerController);
        }

        /// <summary>
        /// Get FTP sites created on FTP server
        /// </summary>
        /// <param name="serviceId">The service ID.</param>
        public async Task<FtpSite[]> GetFtpSitesAsync(int serviceId)
        {
            // Task.Run keeps the blocking controller call off the caller's thread, and any
            // exception the controller throws surfaces when the returned task is awaited.
            return await Task.Run
                (
                    () => _base.GetFtpSites
                    (
                        serviceId
                    )
                );
        }

        public async Task<DataSet> GetRawFtpAccountsPagedAsync(
            int packageId, string filterColumn, string filterValue,
            string sortColumn, int startRow, int maximumRows)
        {
            // Filter, sort and paging values pass through untouched, so how startRow and
            // maximumRows select rows is decided entirely by the controller.
            return await Task.Run
                (
                    () => _base.GetRawFtpAccountsPaged
                    (
                        packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows
                    )
                );
        }

        /// <summary>
        ///  Returns FTP accounts made for package (includes all package owner's packages)
        /// </summary>
        /// <param name="packageId">The package ID.</param>
        /// <param name="recursive">True to recursive retrieve accounts.</param>
        public async Task<FtpAccount[]> GetFtpAccountsAsync(int packageId, bool recursive)
        {
            // ToArray turns whatever sequence the controller returns into a new array to match the
            // FtpAccount[] return type.
            return (await Task.Run
                (
                    () => _base.GetFtpAccounts
                    (
                        packageId, recursive
                    )
                )).ToArray();
        }

        public async Task<int> GetFtpAccountsCountAsync(int packageId)
        {
            return await Task.Run
                (
                    () => _base.GetFtpAccountsCount
                    (
                        packageId
                    )
                );
        }

        public async Task<FtpAccount> GetFtpAccountAsync(int itemId)
        {
            return await Task.Run
                (
                    () => _base.GetFtpAccount
                    (
                        itemId
                    )
                );
        }

        public async Task<bool[]> GetFtpAccountsIsEnabledListAsync(string[] accountNames, int packageId)
        {
            // No Task.Run here because the controller method already returns an awaitable result,
            // which is passed straight back to the caller.
            return await _base.GetFtpAccountsIsEnabledList(accountNames, packageId);
        }

        public async Task<int> AddFtpAccountAsync(FtpAccount item)
        {
            return await Task.Run
                (
                    () => _base.AddFtpAccount
                    (
                        item
                    )
                );
        }

        public async Task<int> UpdateFtpAccountAsync(FtpAccount item)
        {
            return await Task.Run
                (
                    () => _base.UpdateFtpAccount
                    (
                        item
                    )
                );
        }

        public async Task<int> DeleteFtpAccountAsync(int itemId)
        {
            return await Task.Run
                (
                    () => _base.DeleteFtpAccount
                    (
                        itemId
                    )
                );
        }
    }
}
