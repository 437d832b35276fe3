/*
 * Wraps the ExchangeServer endpoints of a remote service as ordinary C# methods, so callers can
 * run public folder, ActiveSync policy, mobile device and mailbox export operations as if they
 * were local. Each method builds a route with EnviromentHelper.GetUri, posts its arguments through
 * the inherited SendPostRequestAsync, checks IsSuccess, and then either throws the exception the
 * response supplies or returns response.Data. Most operations come as a pair: a Task-returning
 * version that awaits the request, and a blocking version that runs the same request through
 * AsyncHelpers.RunSync. Both members of a pair share one route string and one body shape, so an
 * edit to one needs the same edit to the other. No call passes a usable cancellation token, so a
 * caller cannot cancel any of these requests.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client
{
	public partial class ExchangeServerProxy : ServiceProxy
	{
        #region ExchangeServer

        /// <summary>
        /// The body is an anonymous object whose property names come from the parameter names.
        /// Renaming a parameter here therefore changes the key the server receives.
        /// </summary>
        public void SetPublicFolderEmailAddresses(string organizationId, string folder, string[] emailAddresses)
        {
            // RunSync waits for the post to complete, so the calling thread is held for the whole
            // round trip. default(CancellationToken) equals CancellationToken.None, which never
            // signals, so the request cannot be cut short from here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderEmailAddresses"), new { organizationId, folder, emailAddresses }, true, default(CancellationToken)));
            // A failure does not come back as a return value. The response is checked first, and
            // nothing after this point runs when IsSuccess is false.
            if (!response.IsSuccess)
            {
                // GetException supplies the exception object and this line throws it. Callers must
                // catch it to learn of a failure, because a void method has no other way to report
                // one.
                throw response.GetException();
            }
        }
        /// <summary>
        /// The emailAddresses array is sent as one property of the body. A null or empty array is
        /// forwarded as it is, with no check on this side.
        /// </summary>
        public async Task SetPublicFolderEmailAddressesAsync(string organizationId, string folder, string[] emailAddresses)
        {
            // Awaiting here lets the thread go back to its caller while the request is in flight.
            // The failure handling below is the same as in the blocking twin.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderEmailAddresses"), new { organizationId, folder, emailAddresses }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Sends the single string emailAddress instead of an array, so the body keys are
        /// organizationId, folder and emailAddress.
        /// </summary>
        public void SetPublicFolderPrimaryEmailAddress(string organizationId, string folder, string emailAddress)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderPrimaryEmailAddress"), new { organizationId, folder, emailAddress }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        public async Task SetPublicFolderPrimaryEmailAddressAsync(string organizationId, string folder, string emailAddress)
        {
            // Same route and body as the blocking version above. Keep the two in step when the
            // endpoint changes.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetPublicFolderPrimaryEmailAddress"), new { organizationId, folder, emailAddress }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// This generic overload takes two type arguments. The first is the type Data is read as,
        /// here an array of ExchangeItemStatistics. The second is the body type, given as object so
        /// that the anonymous type fits.
        /// </summary>
        public ExchangeItemStatistics[] GetPublicFoldersStatistics(string organizationId, string[] folders)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeItemStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFoldersStatistics"), new { organizationId, folders }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Data is returned unchanged, and this code does not check it for null before handing
            // it to the caller.
            return response.Data;
        }
        public async Task<ExchangeItemStatistics[]> GetPublicFoldersStatisticsAsync(string organizationId, string[] folders)
        {
            // The folders array travels as a single body property beside organizationId. Its
            // length and contents are not inspected on this side.
            var response = await SendPostRequestAsync<ExchangeItemStatistics[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFoldersStatistics"), new { organizationId, folders }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Posts organizationId and parent, then returns the string array the server sends back as
        /// Data.
        /// </summary>
        public string[] GetPublicFoldersRecursive(string organizationId, string parent)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFoldersRecursive"), new { organizationId, parent }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<string[]> GetPublicFoldersRecursiveAsync(string organizationId, string parent)
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFoldersRecursive"), new { organizationId, parent }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Data is read as a long. Because long is a value type, this method can never return null.
        /// </summary>
        public long GetPublicFolderSize(string organizationId, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<long, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderSize"), new { organizationId, folder }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<long> GetPublicFolderSizeAsync(string organizationId, string folder)
        {
            // Same long result as the blocking form, delivered through the Task.
            var response = await SendPostRequestAsync<long, object>(EnviromentHelper.GetUri("ExchangeServer/GetPublicFolderSize"), new { organizationId, folder }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Posts four strings as one body and passes the server's string result back untouched.
        /// </summary>
        public string CreateOrganizationRootPublicFolder(string organizationId, string organizationDistinguishedName, string securityGroup, string organizationDomain)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationRootPublicFolder"), new { organizationId, organizationDistinguishedName, securityGroup, organizationDomain }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<string> CreateOrganizationRootPublicFolderAsync(string organizationId, string organizationDistinguishedName, string securityGroup, string organizationDomain)
        {
            // The body keys are organizationId, organizationDistinguishedName, securityGroup and
            // organizationDomain, taken from the parameter names as written.
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationRootPublicFolder"), new { organizationId, organizationDistinguishedName, securityGroup, organizationDomain }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Unlike the methods above, the body is organizationId itself rather than an object that
        /// wraps it. The server receives a bare string value, not a keyed property, and wrapping it
        /// in new { organizationId } would change what goes over the wire.
        /// </summary>
        public void CreateOrganizationActiveSyncPolicy(string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationActiveSyncPolicy"), organizationId, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        public async Task CreateOrganizationActiveSyncPolicyAsync(string organizationId)
        {
            // Also sends the bare string as the body. Keep this matching the blocking twin.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CreateOrganizationActiveSyncPolicy"), organizationId, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Uses the same bare-string body as CreateOrganizationActiveSyncPolicy and reads Data as
        /// an ExchangeActiveSyncPolicy.
        /// </summary>
        public ExchangeActiveSyncPolicy GetActiveSyncPolicy(string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeActiveSyncPolicy, object>(EnviromentHelper.GetUri("ExchangeServer/GetActiveSyncPolicy"), organizationId, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<ExchangeActiveSyncPolicy> GetActiveSyncPolicyAsync(string organizationId)
        {
            var response = await SendPostRequestAsync<ExchangeActiveSyncPolicy, object>(EnviromentHelper.GetUri("ExchangeServer/GetActiveSyncPolicy"), organizationId, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// All seventeen settings travel in one anonymous object keyed by their parameter names,
        /// and the identifier is keyed id, not organizationId. Values such as maxAttachmentSizeKB,
        /// minPasswordLength or passwordHistory are forwarded without range checks, so a zero or
        /// negative value reaches the server unchanged.
        /// </summary>
        public void SetActiveSyncPolicy(string id, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired, bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetActiveSyncPolicy"), new { id, allowNonProvisionableDevices, attachmentsEnabled, maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled, alphanumericPasswordRequired, passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword, maxPasswordFailedAttempts, minPasswordLength, inactivityLockMin, passwordExpirationDays, passwordHistory, refreshInterval }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Has the same parameter list and body as the blocking form. A new setting must be added
        /// to both parameter lists and to both anonymous objects, or the two paths will send
        /// different bodies.
        /// </summary>
        public async Task SetActiveSyncPolicyAsync(string id, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired, bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetActiveSyncPolicy"), new { id, allowNonProvisionableDevices, attachmentsEnabled, maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled, alphanumericPasswordRequired, passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword, maxPasswordFailedAttempts, minPasswordLength, inactivityLockMin, passwordExpirationDays, passwordHistory, refreshInterval }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Sends accountName as a bare string body and returns the device array from Data.
        /// </summary>
        public ExchangeMobileDevice[] GetMobileDevices(string accountName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMobileDevice[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMobileDevices"), accountName, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<ExchangeMobileDevice[]> GetMobileDevicesAsync(string accountName)
        {
            // Passes the same bare body as the blocking version. Data comes back as it was
            // deserialized.
            var response = await SendPostRequestAsync<ExchangeMobileDevice[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMobileDevices"), accountName, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Takes a single id as the bare body and returns one ExchangeMobileDevice from Data.
        /// </summary>
        public ExchangeMobileDevice GetMobileDevice(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMobileDevice, object>(EnviromentHelper.GetUri("ExchangeServer/GetMobileDevice"), id, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<ExchangeMobileDevice> GetMobileDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync<ExchangeMobileDevice, object>(EnviromentHelper.GetUri("ExchangeServer/GetMobileDevice"), id, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Sends only the device id and returns nothing. Success is known only because no exception
        /// is thrown.
        /// </summary>
        public void WipeDataFromDevice(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/WipeDataFromDevice"), id, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        public async Task WipeDataFromDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/WipeDataFromDevice"), id, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Sends the same bare id body as WipeDataFromDevice and RemoveDevice. The route string is
        /// the only thing that tells these three calls apart, so the route text decides which
        /// operation runs.
        /// </summary>
        public void CancelRemoteWipeRequest(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CancelRemoteWipeRequest"), id, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        public async Task CancelRemoteWipeRequestAsync(string id)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CancelRemoteWipeRequest"), id, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Has the same shape as the two device calls above: an id body, no result, and an
        /// exception when the response fails.
        /// </summary>
        public void RemoveDevice(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveDevice"), id, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        public async Task RemoveDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RemoveDevice"), id, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
        /// <summary>
        /// Failure can show up in two ways. A response whose IsSuccess is false throws here. A
        /// successful response yields a ResultObject, returned as Data, which the caller still has
        /// to examine.
        /// </summary>
        public ResultObject ExportMailBox(string organizationId, string batchName, string accountName, string storagePath, bool isArchive, int badItemLimit, int largeItemLimit)
        {
            // The seven arguments, including the isArchive flag and both item limits, go into one
            // body. The limits are forwarded as given.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("ExchangeServer/ExportMailBox"), new { organizationId, batchName, accountName, storagePath, isArchive, badItemLimit, largeItemLimit }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<ResultObject> ExportMailBoxAsync(string organizationId, string batchName, string accountName, string storagePath, bool isArchive, int badItemLimit, int largeItemLimit)
        {
            var response = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("ExchangeServer/ExportMailBox"), new { organizationId, batchName, accountName, storagePath, isArchive, badItemLimit, largeItemLimit }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// requestId is a Guid sent as a body property alongside requestQueue. The text form the
        /// Guid takes on the wire depends on the serializer used by SendPostRequestAsync.
        /// </summary>
        public ExchangeMailboxExportRequestStatistics GetMailBoxExportRequestStatistics(Guid requestId, string requestQueue)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxExportRequestStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailBoxExportRequestStatistics"), new { requestId, requestQueue }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        public async Task<ExchangeMailboxExportRequestStatistics> GetMailBoxExportRequestStatisticsAsync(Guid requestId, string requestQueue)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxExportRequestStatistics, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailBoxExportRequestStatistics"), new { requestId, requestQueue }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Although the name suggests a yes or no answer, this returns the
        /// ExchangeMailboxExportRequest from Data, looked up by batchName and accountName, rather
        /// than a bool.
        /// </summary>
        public ExchangeMailboxExportRequest IsExportRequestCompleted(string batchName, string accountName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxExportRequest, object>(EnviromentHelper.GetUri("ExchangeServer/IsExportRequestCompleted"), new { batchName, accountName }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// Same lookup keys and result type as the blocking version.
        /// </summary>
        public async Task<ExchangeMailboxExportRequest> IsExportRequestCompletedAsync(string batchName, string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxExportRequest, object>(EnviromentHelper.GetUri("ExchangeServer/IsExportRequestCompleted"), new { batchName, accountName }, true, default(CancellationToken));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
        /// <summary>
        /// The RetentionPolicy parameter starts with a capital letter. Because anonymous-type
        /// property names come from variable names, the body key is RetentionPolicy while every
        /// other key is camel-cased. Whether the server matches that key depends on how the
        /// serializer handles case. Both quota values are long and are passed through unmodified.
        /// </summary>
        public ResultObject SetMailBoxArchiving(string organizationId, string accountName, bool archive, long archiveQuotaKB, long archiveWarningQuotaKB,string RetentionPolicy)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("ExchangeServer/SetMailBoxArchiving"), new { organizationId, accountName, archive, archiveQuotaKB, archiveWarningQuotaKB, RetentionPolicy }, true, default(CancellationToken)));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Returns the ResultObject the server produced. The outcome it carries is left for the
            // caller to check.
            return response.Data;
        }
        #endregion
    }
}
