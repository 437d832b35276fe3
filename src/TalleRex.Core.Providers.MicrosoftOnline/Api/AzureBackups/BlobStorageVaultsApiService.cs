/*
 * Calls the Azure Data Protection management REST API for a single backup vault, which is
 * identified by its full resource ID. The constructor builds the base URL from the subscription
 * and resource group segments of that ID. Each request obtains a bearer token from the supplied
 * delegate and takes the vault name from the ID's last segment.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
using TalleRex.Providers.Base.Common;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups
{
    public class BlobStorageVaultsApiService : AzureBackupsApiServiceBase
    {
        private readonly Func<AuthorizationToken> _restToken;
        private readonly string _vaultId;

        /// <summary>
        /// For an ID such as "/subscriptions/S/resourceGroups/G/...", splitting on '/' yields an
        /// empty first element, so index 2 is S and index 4 is G; a shorter ID throws
        /// IndexOutOfRangeException.
        /// </summary>
        public BlobStorageVaultsApiService(Func<AuthorizationToken> restToken, string vaultId, ExternalLog log) : base($"https://management.azure.com/subscriptions/{vaultId.Split('/')[2]}/resourceGroups/{vaultId.Split('/')[4]}/providers/Microsoft.DataProtection", log)
        {
            _restToken = restToken;
            _vaultId = vaultId;
        }

        public StorageBackupInstanceResponse GetBackupInstances()
        {
            // The delegate is invoked on every call rather than cached.
            AuthorizationToken token = this._restToken.Invoke();
            var vaultName = _vaultId.Split('/').Last();
            var headers = new NameValueCollection { { "Authorization", "Bearer " + token.Token } };
            return GetRequest<StorageBackupInstanceResponse>("/backupVaults/" + vaultName + "/backupInstances/", headers, new NameValues { { "api-version", "2023-01-01" } });
        }

        public RestorableTimeRangeResponse GetRestorableTimeRanges(string instanceName)
        {
            AuthorizationToken token = this._restToken.Invoke();
            var vaultName = _vaultId.Split('/').Last();
            var headers = new NameValueCollection { { "Authorization", "Bearer " + token.Token } };
            // Queries the operational store, sending startTime and endTime as explicit nulls.
            return PostRequest<RestorableTimeRangeResponse>(new { dataStoreType = "OperationalStore", startTime = (string)null, endTime = (string)null, type = "AzureBackupFindRestorableTimeRangesRequest" }, $"/backupVaults/{vaultName}/backupInstances/{instanceName}/findRestorableTimeRanges", headers, new NameValues { { "api-version", "2023-01-01" } });
        }
    }
}
