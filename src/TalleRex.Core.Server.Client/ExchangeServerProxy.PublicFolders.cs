/*
 * Wraps public-folder operations of a remote Exchange service as HTTP POST calls made through the
 * inherited SendPostRequestAsync. Each method builds an endpoint URI from a relative
 * "ExchangeServer/..." path with EnviromentHelper.GetUri and packs its arguments into an anonymous
 * object as the request body. It then checks IsSuccess on the response before doing anything else,
 * and a failed response is turned into an exception by GetException and thrown, so callers see
 * errors as exceptions rather than as return values. Most operations come in pairs: an awaitable
 * version and a blocking one that runs the same request through AsyncHelpers.RunSync. Methods that
 * read settings return the response's Data as received.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeServerProxy : ServiceProxy
    {
        /// <summary>
        /// The anonymous object takes its member names from the parameter names, so renaming a
        /// parameter here also renames that member of the body sent to the endpoint; all nine
        /// values travel in a single request.
        /// </summary>
        public async Task CreatePublicFolderAsync(string organizationDistinguishedName, string organizationId, string securityGroup, string parentFolder, string folderName, bool mailEnabled, string accountName, string name, string domain)
        {
            // No Data is read from this response; the call only checks the success flag and throws
            // on failure.
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/CreatePublicFolder"), new { organizationDistinguishedName, organizationId, securityGroup, parentFolder, folderName, mailEnabled, accountName, name, domain });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Blocks the calling thread until the POST completes by handing the async request to
        /// AsyncHelpers.RunSync; it sends the same body to the same endpoint as
        /// DeletePublicFolderAsync, so the two must be kept in step.
        /// </summary>
        public void DeletePublicFolder(string organizationId, string folder)
        {
            // The lambda defers starting the request until RunSync invokes it.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/DeletePublicFolder"), new { organizationId, folder }));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaits the request without blocking a thread; an unsuccessful response surfaces as the
        /// exception thrown after the await, carried by the returned Task to the caller.
        /// </summary>
        public async Task DeletePublicFolderAsync(string organizationId, string folder)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/DeletePublicFolder"), new { organizationId, folder });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// accountName, name and domain are sent alongside the folder in one body; this blocking
        /// version mirrors EnableMailPublicFolderAsync member for member.
        /// </summary>
        public void EnableMailPublicFolder(string organizationId, string folder, string accountName, string name, string domain)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/EnableMailPublicFolder"), new { organizationId, folder, accountName, name, domain }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task EnableMailPublicFolderAsync(string organizationId, string folder, string accountName, string name, string domain)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/EnableMailPublicFolder"), new { organizationId, folder, accountName, name, domain });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Needs only the organization and folder, the same body shape as DeletePublicFolder, and
        /// blocks through RunSync.
        /// </summary>
        public void DisableMailPublicFolder(string organizationId, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/DisableMailPublicFolder"), new { organizationId, folder }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task DisableMailPublicFolderAsync(string organizationId, string folder)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/DisableMailPublicFolder"), new { organizationId, folder });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// The first type argument to SendPostRequestAsync sets the type of response.Data, which is
        /// returned only after IsSuccess is checked, so a failed call throws instead of handing
        /// back Data.
        /// </summary>
        public ExchangePublicFolder GetPublicFolderGeneralSettings(string organizationId, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangePublicFolder, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderGeneralSettings"), new { organizationId, folder }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        public async Task<ExchangePublicFolder> GetPublicFolderGeneralSettingsAsync(string organizationId, string folder)
        {
            var response = await SendPostRequestAsync<ExchangePublicFolder, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderGeneralSettings"), new { organizationId, folder });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// accounts is sent as an array inside the body together with the new name and the hide
        /// flag, so all changes go out in one request.
        /// </summary>
        public void SetPublicFolderGeneralSettings(string organizationId, string folder, string newFolderName, bool hideFromAddressBook, ExchangeAccount[] accounts)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderGeneralSettings"), new { organizationId, folder, newFolderName, hideFromAddressBook, accounts }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task SetPublicFolderGeneralSettingsAsync(string organizationId, string folder, string newFolderName, bool hideFromAddressBook, ExchangeAccount[] accounts)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderGeneralSettings"), new { organizationId, folder, newFolderName, hideFromAddressBook, accounts });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Reads from a different endpoint than GetPublicFolderGeneralSettings but receives the
        /// same ExchangePublicFolder type.
        /// </summary>
        public ExchangePublicFolder GetPublicFolderMailFlowSettings(string organizationId, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangePublicFolder, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderMailFlowSettings"), new { organizationId, folder }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        public async Task<ExchangePublicFolder> GetPublicFolderMailFlowSettingsAsync(string organizationId, string folder)
        {
            var response = await SendPostRequestAsync<ExchangePublicFolder, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderMailFlowSettings"), new { organizationId, folder });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// acceptAccounts and rejectAccounts are passed as given; the method itself does not check
        /// them for null, duplicates or overlap before sending.
        /// </summary>
        public void SetPublicFolderMailFlowSettings(string organizationId, string folder, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderMailFlowSettings"), new { organizationId, folder, acceptAccounts, rejectAccounts, requireSenderAuthentication }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task SetPublicFolderMailFlowSettingsAsync(string organizationId, string folder, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderMailFlowSettings"), new { organizationId, folder, acceptAccounts, rejectAccounts, requireSenderAuthentication });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Returns the Data array from the response as received; an unsuccessful response throws
        /// before Data is read.
        /// </summary>
        public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(string organizationId, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderEmailAddresses"), new { organizationId, folder }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Uses the same endpoint and body as the blocking version; awaiting avoids tying up a
        /// thread while the request is in flight.
        /// </summary>
        public async Task<ExchangeEmailAddress[]> GetPublicFolderEmailAddressesAsync(string organizationId, string folder)
        {
            var response = await SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderEmailAddresses"), new { organizationId, folder });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
    }
}
