/*
 * Serves FTP account reads and writes as POST actions under api/Web/Ftp, each passing through the
 * base class's Proxies to the FtpServers or Packages service and mapping between proxy models and
 * UI DTOs with WebMapper. Reads set the UI's UseExistingPassword flag from StoredSecret.IsStored
 * applied to the proxy account's password and flag. Writes feed that flag and the typed password
 * back through StoredSecret.KeepOrReplace before calling the proxy. The paged list builds DTOs
 * straight from raw DataSet rows, and every write turns an error result into a thrown API
 * exception.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Core.WebPortal.Server.Controllers.Web
{
    [Route("api/Web/[controller]/[action]")]
    [ApiController]
    public class FtpController : ControllerBaseExt, IFtpController
    {
        public FtpController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<FtpAccountUi> GetFtpAccount(int accountId)
        {
            var account = await Proxies.FtpServers.GetFtpAccountAsync(accountId);

            var ftpAccount = WebMapper.ToFtpAccountUi(account)!;
            // The flag is computed from the proxy account's password and its own flag rather than
            // copied by the mapper.
            ftpAccount.UseExistingPassword = StoredSecret.IsStored(account?.Password, account?.UseExistingPassword == true);

            return ftpAccount;
        }

        [HttpPost]
        public async Task<FtpAccountUi[]> GetFtpAccounts(int packageId, bool recursive)
        {
            var accounts = await Proxies.FtpServers.GetFtpAccountsAsync(packageId, recursive);

            var ftpAccounts = WebMapper.ToArray(accounts, WebMapper.ToFtpAccountUi);

            // Each mapped item is paired with the source account at the same index, so this
            // depends on WebMapper.ToArray keeping the source order and length.
            for (var i = 0; i < ftpAccounts.Length; i++)
            {
                ftpAccounts[i].UseExistingPassword = StoredSecret.IsStored(accounts[i].Password, accounts[i].UseExistingPassword);
            }

            return ftpAccounts;
        }

        [HttpPost]
        public async Task<TablePagedDataUi<FtpAccountUi>> GetFtpAccountsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive)
        {
            // The "FTP" group and the assembly-qualified FtpAccount type name select which package
            // items are fetched. Paging, search and the recursive flag go to the proxy, which
            // returns raw DataSets.
            var rd = await Proxies.Packages.FetchRawItemsPagedAsync(
                packageId,
                filter,
                recursive,
                "FTP",
                "TalleRex.Providers.Base.FTP.FtpAccount, TalleRex.Providers.Base");

            // Only the first DataSet is mapped.
            var accounts = MapFtpAccountsFromDataSet(rd.Data.First());

            // Total is the proxy's count across all pages, so it can exceed the number of rows in
            // Data.
            return new TablePagedDataUi<FtpAccountUi>
            {
                Data = accounts,
                Total = rd.Total
            };
        }

        [HttpPost]
        public async Task<bool[]> GetFtpAccountsIsEnabledList(string[] accountNames, int serviceId)
        {
            var result = await Proxies.FtpServers.GetFtpAccountsIsEnabledListAsync(accountNames, serviceId);

            return result;
        }

        [HttpPost]
        public async Task AddFtpAccount(FtpAccountUi? ftpAccount)
        {
            var account = WebMapper.ToFtpAccount(ftpAccount)!;
            // A new account passes false as the keep flag, whereas UpdateFtpAccount passes the
            // client's UseExistingPassword. An add therefore always goes through the replace path
            // with the typed password.
            account.Password = StoredSecret.KeepOrReplace(false, ftpAccount!.Password);

            var result = await Proxies.FtpServers.AddFtpAccountAsync(account);
            // An error result becomes a thrown API exception, so the client sees a failed request
            // instead of a silent success.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }


        [HttpPost]
        public async Task UpdateFtpAccount(FtpAccountUi? ftpAccount)
        {
            var account = WebMapper.ToFtpAccount(ftpAccount)!;
            account.Password = StoredSecret.KeepOrReplace(ftpAccount!.UseExistingPassword, ftpAccount.Password);

            var result = await Proxies.FtpServers.UpdateFtpAccountAsync(account);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteFtpAccount(int accountId)
        {
            var result = await Proxies.FtpServers.DeleteFtpAccountAsync(accountId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DetachFtpAccount(int accountId)
        {
            // Detaching goes through the Packages proxy by item id, not through FtpServers as
            // DeleteFtpAccount does.
            var result = await Proxies.Packages.DetachPackageItemAsync(accountId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        /// <summary>
        /// Builds UI rows from the result set's second table (index 1), one DTO per row in row
        /// order. No password or UseExistingPassword is set, so list rows carry only identity,
        /// package, user and server columns.
        /// </summary>
        private static FtpAccountUi[] MapFtpAccountsFromDataSet(System.Data.DataSet dataSet)
        {
            var ftpAccounts = dataSet.Tables[1];
            var ftpAccountsList = new FtpAccountUi[ftpAccounts.Rows.Count];

            for (var i = 0; i < ftpAccounts.Rows.Count; i++)
            {
                var row = ftpAccounts.Rows[i];
                // Field<int> throws if an integer column holds DBNull, while the string columns
                // come back null.
                var ftpAccount = new FtpAccountUi
                {
                    Id = row.Field<int>("ItemID"),
                    Name = row.Field<string>("ItemName"),
                    PackageId = row.Field<int>("PackageID"),
                    ServiceId = row.Field<int>("ServiceID"),
                    PackageName = row.Field<string>("PackageName"),
                    UserId = row.Field<int>("UserID"),
                    UserName = row.Field<string>("Username"),
                    ServerId = row.Field<int>("ServerID"),
                    ServerName = row.Field<string>("ServerName")
                };
                ftpAccountsList[i] = ftpAccount;
            }

            return ftpAccountsList;
        }
    }
}
