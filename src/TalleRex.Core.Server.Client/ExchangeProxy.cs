/*
 * Turns Exchange hosted-solution operations into client calls: ActiveSync policy, mobile devices,
 * disclaimers, mailbox export and archiving. Each call posts one payload to a fixed route under
 * Exchange/, resolved through EnviromentHelper.GetUri. Most operations come as a pair: an async
 * method that awaits SendPostRequestAsync, and a blocking method that passes the same request to
 * AsyncHelpers.RunSync and inspects the response it returns. Every method then follows one
 * pattern: build the body, send it, throw the exception from response.GetException() when
 * IsSuccess is false, and otherwise return response.Data or nothing. The methods keep no fields of
 * their own, so they have no required call order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Text.Json;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base.Models;

namespace TalleRex.Core.Server.Client
{
    public partial class ExchangeProxy : ServiceProxy
    {
        

        #region Activesync

        /// <summary>
        /// Blocking twin of CreateOrganizationActiveSyncPolicyAsync; both must keep the same route
        /// and body, so change them together.
        /// </summary>
        public void CreateOrganizationActiveSyncPolicy(string organizationId)
        {
            // The organization id string itself is the whole request body, not a wrapper object.
            // The single type argument is the overload used here for calls whose reply carries no
            // data this method reads.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
                            EnviromentHelper.GetUri("Exchange/CreateOrganizationActiveSyncPolicy"),
                            organizationId));

            // On failure the caller gets the exception built by GetException rather than a false
            // return. On success the method simply returns, because the response has nothing it
            // needs.
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Awaits the same request as the blocking version; a failed response surfaces as an
        /// exception from the returned task instead of a completed one.
        /// </summary>
        public async Task CreateOrganizationActiveSyncPolicyAsync(string organizationId)
        {
            var response = await SendPostRequestAsync<string>(
                            EnviromentHelper.GetUri("Exchange/CreateOrganizationActiveSyncPolicy"),
                            organizationId);

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Fetches the organization's ActiveSync policy. The first type argument is the type read
        /// from response.Data; the second is declared as object even though a plain string is sent.
        /// </summary>
        public ExchangeActiveSyncPolicy GetActiveSyncPolicy(string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeActiveSyncPolicy, object>(
                                    EnviromentHelper.GetUri("Exchange/GetActiveSyncPolicy"),
                                    organizationId));

            // Data is read only after this check, so a caller never receives a value from a failed
            // response.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of GetActiveSyncPolicy with the same route, body and failure
        /// behaviour.
        /// </summary>
        public async Task<ExchangeActiveSyncPolicy> GetActiveSyncPolicyAsync(string organizationId)
        {
            var response = await SendPostRequestAsync<ExchangeActiveSyncPolicy, object>(
                                     EnviromentHelper.GetUri("Exchange/GetActiveSyncPolicy"),
                                     organizationId);

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends every policy setting in one request, so a caller must supply all seventeen values
        /// even to change a single one. There is no partial update here. Sizes, counts and
        /// durations are passed as given; this method applies no range checks or defaults of its
        /// own.
        /// </summary>
        public void SetActiveSyncPolicy(string organizationId, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB,
                                bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired,
                                bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts,
                                int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
        {
            // The anonymous object's property names are the labels the values are sent under.
            // Renaming one here, or in the async twin, changes what the endpoint receives. This
            // call gives no explicit type arguments and reads no data back.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                                     EnviromentHelper.GetUri("Exchange/SetActiveSyncPolicy"),
                                     new
                                     {
                                         organizationId = organizationId,
                                         allowNonProvisionableDevices = allowNonProvisionableDevices,
                                         attachmentsEnabled = attachmentsEnabled,
                                         maxAttachmentSizeKB = maxAttachmentSizeKB,
                                         uncAccessEnabled = uncAccessEnabled,
                                         wssAccessEnabled = wssAccessEnabled,
                                         devicePasswordEnabled = devicePasswordEnabled,
                                         alphanumericPasswordRequired = alphanumericPasswordRequired,
                                         passwordRecoveryEnabled = passwordRecoveryEnabled,
                                         deviceEncryptionEnabled = deviceEncryptionEnabled,
                                         allowSimplePassword = allowSimplePassword,
                                         maxPasswordFailedAttempts = maxPasswordFailedAttempts,
                                         minPasswordLength = minPasswordLength,
                                         inactivityLockMin = inactivityLockMin,
                                         passwordExpirationDays = passwordExpirationDays,
                                         passwordHistory = passwordHistory,
                                         refreshInterval = refreshInterval
                                     }));

            // Only success or failure matters here; the response content is not returned to the
            // caller.
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Must stay field-for-field identical to the blocking SetActiveSyncPolicy payload, since
        /// both post to the same route.
        /// </summary>
        public async Task SetActiveSyncPolicyAsync(string organizationId, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB,
                                bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired,
                                bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts,
                                int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
        {
            // Same anonymous payload as the blocking variant, awaited directly instead of being
            // passed to AsyncHelpers.RunSync.
            var response = await SendPostRequestAsync(
                                     EnviromentHelper.GetUri("Exchange/SetActiveSyncPolicy"),
                                     new
                                     {
                                         organizationId = organizationId,
                                         allowNonProvisionableDevices = allowNonProvisionableDevices,
                                         attachmentsEnabled = attachmentsEnabled,
                                         maxAttachmentSizeKB = maxAttachmentSizeKB,
                                         uncAccessEnabled = uncAccessEnabled,
                                         wssAccessEnabled = wssAccessEnabled,
                                         devicePasswordEnabled = devicePasswordEnabled,
                                         alphanumericPasswordRequired = alphanumericPasswordRequired,
                                         passwordRecoveryEnabled = passwordRecoveryEnabled,
                                         deviceEncryptionEnabled = deviceEncryptionEnabled,
                                         allowSimplePassword = allowSimplePassword,
                                         maxPasswordFailedAttempts = maxPasswordFailedAttempts,
                                         minPasswordLength = minPasswordLength,
                                         inactivityLockMin = inactivityLockMin,
                                         passwordExpirationDays = passwordExpirationDays,
                                         passwordHistory = passwordHistory,
                                         refreshInterval = refreshInterval
                                     });

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Lists the ActiveSync devices for an account by posting the account name string as the
        /// body. The result is the array from response.Data.
        /// </summary>
        public ExchangeMobileDevice[] GetMobileDevices(string accountName)
        {
            // The array type is the response data type. The object type argument covers the string
            // body.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMobileDevice[], object>(
                                    EnviromentHelper.GetUri("Exchange/GetMobileDevices"),
                                    accountName));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of GetMobileDevices; same route, body and exception-on-failure rule.
        /// </summary>
        public async Task<ExchangeMobileDevice[]> GetMobileDevicesAsync(string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeMobileDevice[], object>(
                                    EnviromentHelper.GetUri("Exchange/GetMobileDevices"),
                                    accountName);

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Looks up one device by the id string, the kind of id that WipeDataFromDevice,
        /// CancelRemoteWipeRequest and RemoveDevice also take.
        /// </summary>
        public ExchangeMobileDevice GetMobileDevice(string id)
        {
            // Only the bare id is sent; no account or organization goes with it.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMobileDevice, object>(
                                    EnviromentHelper.GetUri("Exchange/GetMobileDevice"),
                                    id));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of GetMobileDevice.
        /// </summary>
        public async Task<ExchangeMobileDevice> GetMobileDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync<ExchangeMobileDevice, object>(
                                    EnviromentHelper.GetUri("Exchange/GetMobileDevice"),
                                    id);

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts a remote wipe for the device id and returns nothing. A failed response throws, so
        /// returning normally means the endpoint reported success.
        /// </summary>
        public void WipeDataFromDevice(string id)
        {
            // Uses the same single-type-argument overload as the other void calls, with the id
            // string as the whole body.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/WipeDataFromDevice"),
                                    id));

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of WipeDataFromDevice.
        /// </summary>
        public async Task WipeDataFromDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/WipeDataFromDevice"),
                                    id);

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Posts the device id to the route that cancels a pending remote wipe. It needs the same
        /// id that was passed to WipeDataFromDevice.
        /// </summary>
        public void CancelRemoteWipeRequest(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/CancelRemoteWipeRequest"),
                                    id));

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of CancelRemoteWipeRequest.
        /// </summary>
        public async Task CancelRemoteWipeRequestAsync(string id)
        {
            var response = await SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/CancelRemoteWipeRequest"),
                                    id);

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Posts the device id to the RemoveDevice route and reports failure only by throwing.
        /// </summary>
        public void RemoveDevice(string id)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDevice"),
                                    id));

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of RemoveDevice.
        /// </summary>
        public async Task RemoveDeviceAsync(string id)
        {
            var response = await SendPostRequestAsync<string>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDevice"),
                                    id);

            if (!response.IsSuccess) throw response.GetException();
        }

        #endregion

        #region Disclaimer

        /// <summary>
        /// Creates or updates a named disclaimer and returns the integer from response.Data
        /// unchanged. This method does not interpret that number.
        /// </summary>
        public int SetDisclaimer(string organizationDistinguishedName, string name, string text, string organizationId)
        {
            // The four parameters go as one anonymous object whose property names match the
            // parameter names. The route strings in this region must be kept exactly as written to
            // reach their endpoints.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/SetDisclaimer"),
                                    new { organizationDistinguishedName = organizationDistinguishedName, name = name, text = text, organizationId = organizationId }));

            // Throws before Data is read, so the integer comes only from a successful response.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of SetDisclaimer, posting the same four-field object.
        /// </summary>
        public async Task<int> SetDisclaimerAsync(string organizationDistinguishedName, string name, string text, string organizationId)
        {
            var response = await SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/SetDisclaimer"),
                                    new { organizationDistinguishedName = organizationDistinguishedName, name = name, text = text, organizationId = organizationId });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Removes a disclaimer by name within an organization. The server's integer reply is
        /// passed back as is.
        /// </summary>
        public int RemoveDisclaimer(string name, string organizationId)
        {
            // Only the name and organization id are sent; the distinguished name used by
            // SetDisclaimer is not part of this body.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDisclaimer"),
                                    new { name = name, organizationId = organizationId }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of RemoveDisclaimer.
        /// </summary>
        public async Task<int> RemoveDisclaimerAsync(string name, string organizationId)
        {
            var response = await SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDisclaimer"),
                                    new { name = name, organizationId = organizationId });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Attaches a member to a named disclaimer. Name, member and organization id travel
        /// together, and the integer reply is returned unchanged.
        /// </summary>
        public int AddDisclamerMember(string name, string member, string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/AddDisclamerMember"),
                                    new { name = name, member = member, organizationId = organizationId }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of AddDisclamerMember, with the same three-field body and route.
        /// </summary>
        public async Task<int> AddDisclamerMemberAsync(string name, string member, string organizationId)
        {
            var response = await SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/AddDisclamerMember"),
                                    new { name = name, member = member, organizationId = organizationId });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Detaches a member from a named disclaimer using the same body shape as
        /// AddDisclamerMember. Only the route differs.
        /// </summary>
        public int RemoveDisclamerMember(string name, string member, string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDisclamerMember"),
                                    new { name = name, member = member, organizationId = organizationId }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of RemoveDisclamerMember.
        /// </summary>
        public async Task<int> RemoveDisclamerMemberAsync(string name, string member, string organizationId)
        {
            var response = await SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RemoveDisclamerMember"),
                                    new { name = name, member = member, organizationId = organizationId });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Renames a disclaimer: name identifies the existing one and newName is the value it
        /// should take. The integer reply is returned unchanged.
        /// </summary>
        public int RenameDisclamer(string name, string newName, string organizationId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RenameDisclamer"),
                                    new { name = name, newName = newName, organizationId = organizationId }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of RenameDisclamer.
        /// </summary>
        public async Task<int> RenameDisclamerAsync(string name, string newName, string organizationId)
        {
            var response = await SendPostRequestAsync<int, object>(
                                    EnviromentHelper.GetUri("Exchange/RenameDisclamer"),
                                    new { name = name, newName = newName, organizationId = organizationId });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        #endregion

        #region Archiving

        /// <summary>
        /// Starts a mailbox export and returns the ResultObject from response.Data. A ResultObject
        /// can still describe an outcome after IsSuccess is true, so callers should inspect it
        /// rather than treat a normal return as the whole answer.
        /// </summary>
        public ResultObject ExportMailBox(string organizationId, string batchName, string accountName, string storagePath, bool isArchive, int badItemLimit, int largeItemLimit)
        {
            // All seven export settings go in one object. badItemLimit and largeItemLimit are sent
            // as given, with no defaulting or validation here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(
                                    EnviromentHelper.GetUri("Exchange/ExportMailBox"),
                                    new 
                                    {
                                        organizationId = organizationId, 
                                        batchName = batchName, 
                                        accountName = accountName, 
                                        storagePath = storagePath, 
                                        isArchive = isArchive, 
                                        badItemLimit = badItemLimit, 
                                        largeItemLimit = largeItemLimit 
                                    }));

            // Transport-level failure throws here; any failure recorded inside the ResultObject is
            // left for the caller to handle.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of ExportMailBox with the same seven-field payload.
        /// </summary>
        public async Task<ResultObject> ExportMailBoxAsync(string organizationId, string batchName, string accountName, string storagePath, bool isArchive, int badItemLimit, int largeItemLimit)
        {
            var response = await SendPostRequestAsync<ResultObject, object>(
                                    EnviromentHelper.GetUri("Exchange/ExportMailBox"),
                                    new 
                                    {
                                        organizationId = organizationId, 
                                        batchName = batchName, 
                                        accountName = accountName, 
                                        storagePath = storagePath, 
                                        isArchive = isArchive, 
                                        badItemLimit = badItemLimit, 
                                        largeItemLimit = largeItemLimit 
                                    });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Reads statistics for an export request identified by a Guid and a queue name. The Guid
        /// is a value type, so the body always carries some requestId, even if it is Guid.Empty.
        /// </summary>
        public ExchangeMailboxExportRequestStatistics GetMailBoxExportRequestStatistics(Guid requestId, string requestQueue)
        {
            // requestId and requestQueue are sent together in one anonymous object.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxExportRequestStatistics, object>(
                                    EnviromentHelper.GetUri("Exchange/GetMailBoxExportRequestStatistics"),
                                    new { requestId = requestId, requestQueue = requestQueue }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of GetMailBoxExportRequestStatistics.
        /// </summary>
        public async Task<ExchangeMailboxExportRequestStatistics> GetMailBoxExportRequestStatisticsAsync(Guid requestId, string requestQueue)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxExportRequestStatistics, object>(
                                    EnviromentHelper.GetUri("Exchange/GetMailBoxExportRequestStatistics"),
                                    new { requestId = requestId, requestQueue = requestQueue });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Asks about an export by batch name and account name, the same pair passed to
        /// ExportMailBox. It returns an ExchangeMailboxExportRequest object rather than a bool,
        /// despite the Is prefix.
        /// </summary>
        public ExchangeMailboxExportRequest IsExportRequestCompleted(string batchName, string accountName)
        {
            // Only batchName and accountName are posted; organizationId is not part of this
            // lookup.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeMailboxExportRequest, object>(
                                    EnviromentHelper.GetUri("Exchange/IsExportRequestCompleted"),
                                    new { batchName = batchName, accountName = accountName }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of IsExportRequestCompleted.
        /// </summary>
        public async Task<ExchangeMailboxExportRequest> IsExportRequestCompletedAsync(string batchName, string accountName)
        {
            var response = await SendPostRequestAsync<ExchangeMailboxExportRequest, object>(
                                    EnviromentHelper.GetUri("Exchange/IsExportRequestCompleted"),
                                    new { batchName = batchName, accountName = accountName });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Turns archiving on or off for one mailbox and sends the quota values in KB as long
        /// values. RetentionPolicy keeps its capitalized parameter name, and that same name is used
        /// for the payload property.
        /// </summary>
        public ResultObject SetMailBoxArchiving(string organizationId, string accountName, bool archive, long archiveQuotaKB, long archiveWarningQuotaKB, string RetentionPolicy)
        {
            // The archive flag and both quotas are sent together whatever the value of archive, so
            // quotas are transmitted even when archiving is being turned off.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(
                                    EnviromentHelper.GetUri("Exchange/SetMailBoxArchiving"),
                                    new 
                                    { 
                                        organizationId = organizationId, 
                                        accountName = accountName, 
                                        archive = archive, 
                                        archiveQuotaKB = archiveQuotaKB, 
                                        archiveWarningQuotaKB = archiveWarningQuotaKB, 
                                        RetentionPolicy = RetentionPolicy 
                                    }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of SetMailBoxArchiving, posting the same six fields.
        /// </summary>
        public async Task<ResultObject> SetMailBoxArchivingAsync(string organizationId, string accountName, bool archive, long archiveQuotaKB, long archiveWarningQuotaKB, string RetentionPolicy)
        {
            var response = await SendPostRequestAsync<ResultObject, object>(
                                    EnviromentHelper.GetUri("Exchange/SetMailBoxArchiving"),
                                    new 
                                    { 
                                        organizationId = organizationId, 
                                        accountName = accountName, 
                                        archive = archive, 
                                        archiveQuotaKB = archiveQuotaKB, 
                                        archiveWarningQuotaKB = archiveWarningQuotaKB, 
                                        RetentionPolicy = RetentionPolicy 
                                    });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sets a retention policy tag by Identity, sending the Type and RetentionAction enum
        /// values with AgeLimitForRetention in one body. Only this blocking form is defined here.
        /// </summary>
        public ResultObject SetRetentionPolicyTag(string Identity, ExchangeRetentionPolicyTagType Type, int AgeLimitForRetention, ExchangeRetentionPolicyTagAction RetentionAction)
        {
            // Property names mirror the capitalized parameter names exactly, so the payload uses
            // Identity, Type, AgeLimitForRetention and RetentionAction as written.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(
                                    EnviromentHelper.GetUri("Exchange/SetRetentionPolicyTag"),
                                    new
                                    {
                                        Identity = Identity,
                                        Type = Type,
                                        AgeLimitForRetention = AgeLimitForRetention,
                                        RetentionAction = RetentionAction
                                    }));

            // As with the other ResultObject calls, only a failed response throws here; the
            // returned ResultObject still has to be checked by the caller.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        #endregion
    }
}
