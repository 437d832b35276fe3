/*
 * Forwards each operation to a remote MicrosoftOnlineServices endpoint by HTTP POST, covering
 * Intune app management, Exchange Online checks and protection policy, provisioning packages,
 * chunked PST archive search, chunked file writes, and email analysis and remediation. Every
 * member builds its URI from a fixed relative path through EnviromentHelper.GetUri, packs its
 * arguments into a request body and sends it with SendPostRequestAsync. Most operations come as a
 * pair: a blocking form that wraps the call in AsyncHelpers.RunSync and an awaitable form that
 * awaits it directly. Each checks IsSuccess, throws the exception from GetException on failure,
 * and otherwise returns Data when the call has a typed result; these members keep no state of
 * their own.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using System;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune.Assignments;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System.Runtime.InteropServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Blocks the calling thread until the post completes; the body is an anonymous object
        /// whose field names come straight from the parameter names, so renaming settings or appId
        /// changes what is sent.
        /// </summary>
        public void DeleteIntuneApp(OrganizationO365Settings settings, Guid appId)
        {
            ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneApp"), new { settings, appId }, true));
            // On failure the method never returns normally, so callers get the exception from
            // GetException rather than a status they could ignore.
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Posts to the same relative path and body shape as DeleteIntuneApp, so the two forms must
        /// be changed together to stay in step.
        /// </summary>
        public async Task DeleteIntuneAppAsync(OrganizationO365Settings settings, Guid appId)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneApp"), new { settings, appId }, true);
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// The first type argument, AppAssignment, fixes how the response is read, while object
        /// lets the anonymous body of settings and appId pass as the request type.
        /// </summary>
        public AppAssignment GetAppAssignments(OrganizationO365Settings settings, Guid appId)
        {
            ApiResponse<AppAssignment> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AppAssignment, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppAssignments"), new { settings, appId }, true));
            if (!response.IsSuccess) throw response.GetException();
            // Data is returned only after the success check, and it is passed back as received,
            // with no null check in this method.
            return response.Data;
        }
        public async Task<AppAssignment> GetAppAssignmentsAsync(OrganizationO365Settings settings, Guid appId)
        {
            ApiResponse<AppAssignment> response = await SendPostRequestAsync<AppAssignment, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppAssignments"), new { settings, appId }, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// The two group lists go into the body unchanged, null or empty included; allDevices and
        /// allUsers default to false but are always sent, so the body always carries both flags.
        /// </summary>
        public void SetAppAssignments(OrganizationO365Settings settings, Guid appId, List<Guid> requiredGroups, List<Guid> availableGroups, bool allDevices = false, bool allUsers = false)
        {
            ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAppAssignments"), new { settings, appId, requiredGroups, availableGroups, allDevices, allUsers }, true));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Awaitable counterpart of SetAppAssignments with identical defaults and body, so a caller
        /// that omits the flags sends false for both in either form.
        /// </summary>
        public async Task SetAppAssignmentsAsync(OrganizationO365Settings settings, Guid appId, List<Guid> requiredGroups, List<Guid> availableGroups, bool allDevices = false, bool allUsers = false)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAppAssignments"), new { settings, appId, requiredGroups, availableGroups, allDevices, allUsers }, true);
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// The logo bytes are placed in the body as given; this method checks neither their size
        /// nor their format.
        /// </summary>
        public void SetIntuneAppLogo(OrganizationO365Settings settings, Guid appId, byte[] logo)
        {
            ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneAppLogo"), new { settings, appId, logo }, true));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task SetIntuneAppLogoAsync(OrganizationO365Settings settings, Guid appId, byte[] logo)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneAppLogo"), new { settings, appId, logo }, true);
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Unlike the Intune calls, the credentials object itself is the whole body rather than a
        /// field of a wrapper object.
        /// </summary>
        public bool IsOrganizationDirectSendEnabled(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsOrganizationDirectSendEnabled"), credentials, true));
            if (!response.IsSuccess) throw response.GetException();
            // A false result here comes from the server's answer; a failed request throws instead,
            // so false never stands for an error.
            return response.Data;
        }
        public async Task<bool> IsOrganizationDirectSendEnabledAsync(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<bool> response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsOrganizationDirectSendEnabled"), credentials, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// The array in Data is returned as is, without turning a null into an empty array.
        /// </summary>
        public ExchangeOnlineDistributionGroupTableItem[] GetMailEnabledSecurityGroups(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<ExchangeOnlineDistributionGroupTableItem[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineDistributionGroupTableItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailEnabledSecurityGroups"), credentials, true));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ExchangeOnlineDistributionGroupTableItem[]> GetMailEnabledSecurityGroupsAsync(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<ExchangeOnlineDistributionGroupTableItem[]> response = await SendPostRequestAsync<ExchangeOnlineDistributionGroupTableItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailEnabledSecurityGroups"), credentials, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// The token string alone forms the body, and the package is handed back as the raw byte
        /// array in Data.
        /// </summary>
        public byte[] GenerateJoinAadProvisioningPackage(string token)
        {
            ApiResponse<byte[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GenerateJoinAadProvisioningPackage"), token, true));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<byte[]> GenerateJoinAadProvisioningPackageAsync(string token)
        {
            ApiResponse<byte[]> response = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GenerateJoinAadProvisioningPackage"), token, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Reports through a bool whether the server considers the standard protection policy
        /// initialized, with the credentials object as the body.
        /// </summary>
        public bool StandardProtectionPolicyInitialized(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/StandardProtectionPolicyInitialized"), credentials, true));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<bool> StandardProtectionPolicyInitializedAsync(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<bool> response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/StandardProtectionPolicyInitialized"), credentials, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Reads the current policy as an ExchangeOnlineStandardProtectionPolicy; it pairs with
        /// SetStandardProtectionPolicy, which sends the same type back.
        /// </summary>
        public ExchangeOnlineStandardProtectionPolicy GetStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<ExchangeOnlineStandardProtectionPolicy> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineStandardProtectionPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStandardProtectionPolicy"), credentials, true));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ExchangeOnlineStandardProtectionPolicy> GetStandardProtectionPolicyAsync(ExchangeOnlineCredentials credentials)
        {
            ApiResponse<ExchangeOnlineStandardProtectionPolicy> response = await SendPostRequestAsync<ExchangeOnlineStandardProtectionPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStandardProtectionPolicy"), credentials, true);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Sends credentials and policy as two named fields of one body, unlike the read call,
        /// where credentials are the body by themselves.
        /// </summary>
        public void SetStandardProtectionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineStandardProtectionPolicy policy)
        {
            ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetStandardProtectionPolicy"), new { credentials, policy }, true));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task SetStandardProtectionPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineStandardProtectionPolicy policy)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetStandardProtectionPolicy"), new { credentials, policy }, true);
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Sends only the credentials, with no policy object, and returns nothing beyond throwing
        /// on failure.
        /// </summary>
        public void DisableStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
        {
            ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableStandardProtectionPolicy"), credentials, true));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task DisableStandardProtectionPolicyAsync(ExchangeOnlineCredentials credentials)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableStandardProtectionPolicy"), credentials, true);
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Each call is one round trip carrying the source, result and checkpoint paths, the
        /// filters and a time budget in seconds; what the server did with them comes back only
        /// through PstSearchChunkResult.
        /// </summary>
        public PstSearchChunkResult SearchPstArchiveChunk(
            FileNameContainer sourcePstPath,
            FileNameContainer resultPstPath,
            FileNameContainer checkpointFilePath,
            PstSearchFilters filters,
            int timeBudgetSeconds)
        {
            // timeBudgetSeconds goes out unchanged, so a zero or negative value reaches the server
            // without any check here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<PstSearchChunkResult, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchPstArchiveChunk"),
                new
                {
                    sourcePstPath,
                    resultPstPath,
                    checkpointFilePath,
                    filters,
                    timeBudgetSeconds
                },
                true));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of SearchPstArchiveChunk with the same five body fields, field names
        /// matching the parameter names.
        /// </summary>
        public async Task<PstSearchChunkResult> SearchPstArchiveChunkAsync(
            FileNameContainer sourcePstPath,
            FileNameContainer resultPstPath,
            FileNameContainer checkpointFilePath,
            PstSearchFilters filters,
            int timeBudgetSeconds)
        {
            var response = await SendPostRequestAsync<PstSearchChunkResult, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchPstArchiveChunk"),
                new
                {
                    sourcePstPath,
                    resultPstPath,
                    checkpointFilePath,
                    filters,
                    timeBudgetSeconds
                },
                true);

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends path, data and the append flag together in one request; every call is independent,
        /// so this proxy does nothing to order or join chunks.
        /// </summary>
        public void WriteLocalFileChunk(
            FileNameContainer path,
            byte[] data,
            bool append)
        {
            // The data array and append flag go into the body unchanged; a caller writing several
            // chunks must send them in sequence, for example awaiting each
            // WriteLocalFileChunkAsync before starting the next.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/WriteLocalFileChunk"),
                new
                {
                    path,
                    data,
                    append
                },
                true));

            // Only success or failure comes back, so a failed chunk surfaces as an exception and
            // the caller decides whether to resend it.
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task WriteLocalFileChunkAsync(
            FileNameContainer path,
            byte[] data,
            bool append)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/WriteLocalFileChunk"),
                new
                {
                    path,
                    data,
                    append
                },
                true);

            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Sends settings, networkMessageId and a window from startUtc to endUtc; the DateTime
        /// values go out as given, with neither their Kind checked nor the order of start and end
        /// enforced.
        /// </summary>
        public AnalyzedEmailsResult GetAnalyzedEmails(OrganizationO365Settings settings, string networkMessageId, DateTime startUtc, DateTime endUtc)
        {
            ApiResponse<AnalyzedEmailsResult> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<AnalyzedEmailsResult, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAnalyzedEmails"),
                new
                {
                    settings,
                    networkMessageId,
                    startUtc,
                    endUtc
                },
                true));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of GetAnalyzedEmails; both build the same four-field body, so a change to
        /// one must be made in the other.
        /// </summary>
        public async Task<AnalyzedEmailsResult> GetAnalyzedEmailsAsync(OrganizationO365Settings settings, string networkMessageId, DateTime startUtc, DateTime endUtc)
        {
            ApiResponse<AnalyzedEmailsResult> response = await SendPostRequestAsync<AnalyzedEmailsResult, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAnalyzedEmails"),
                new
                {
                    settings,
                    networkMessageId,
                    startUtc,
                    endUtc
                },
                true);

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Pairs settings with an EmailRemediationRequest in one body and returns the
        /// EmailRemediationOutcome from Data after the same success check.
        /// </summary>
        public EmailRemediationOutcome RemediateAnalyzedEmails(OrganizationO365Settings settings, EmailRemediationRequest request)
        {
            ApiResponse<EmailRemediationOutcome> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailRemediationOutcome, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemediateAnalyzedEmails"),
                new
                {
                    settings,
                    request
                },
                true));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
    }
}
