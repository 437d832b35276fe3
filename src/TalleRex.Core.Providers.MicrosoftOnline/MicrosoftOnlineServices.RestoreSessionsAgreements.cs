/*
 * Collects Microsoft 365 Backup restore sessions and SharePoint site lists, Partner Center
 * invoices with their line items, PST archives in Azure Blob storage, Graph reports on OAuth2
 * permission grants and Copilot usage, and the Partner Center customer agreement and attestation
 * calls. The two backup reads catch any exception and return it in the result object's
 * ErrorMessage and Log instead of throwing, while most other methods log, rethrow and, where they
 * use WriteStart, close with WriteEnd in a finally block. Invoice retrieval runs in a fixed order:
 * list invoices, start an export operation per invoice, poll it until it leaves its pending
 * states, download the result blobs and parse them as JSON Lines into items. API clients are built
 * per call from the application credentials the class holds, except the customer calls, which
 * share PartnerCenterApiClientCustomers.Value.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Email;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using Aspose.Email.Exchange;
using Aspose.Email.Mapi;
using Exchange = Aspose.Email.Exchange;
using NodaTime;
using Microsoft.Kiota.Abstractions;
using System.Net.Http;
using System.Net.Http.Headers;
using static TalleRex.Base.Log.Log;
using PartnerCenterInvoiceItem = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerInvoiceItem;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Providers.Base.Common;
using TalleRex.Base.Configuration;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using Newtonsoft.Json;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using PartnerCenterInvoice = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerInvoice;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Builds one M365BackupRestoreSession per session the client returns and does not throw: a
        /// failure ends up in ErrorMessage and an error log entry, with MissingConsent set when the
        /// message looks like a 403. Callers must check ErrorMessage rather than wait for an
        /// exception, and sessions added before a failure stay in the list.
        /// </summary>
        public async Task<M365BackupRestoreSessionList> GetM365BackupRestoreSessions(OrganizationO365Settings o365Settings)
        {
            var result = new M365BackupRestoreSessionList();

            try
            {
                var client = CreateBackupRestoreClient(o365Settings);
                var sessions = await client.GetRestoreSessionsAsync();

                foreach (var session in sessions)
                {
                    var target = new M365BackupRestoreSession();
                    // The fallback workload passed here is the session's own Workload, so the
                    // target's Workload always equals session.Workload, null included.
                    ApplySession(target, session, session.Workload);
                    result.Sessions.Add(target);
                }

                result.Log.Info($"Read {result.Sessions.Count} restore session(s) from the tenant.");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                // The match runs on the raw exception message before the replacement text below is
                // assigned, so only the Graph wording decides MissingConsent.
                result.MissingConsent = LooksLikeMissingConsent(ex.Message);

                if (result.MissingConsent)
                {
                    // The restore-session endpoint needs its own application permission,
                    // separate from the ReadWrite.All one the restore calls use. Log saying
                    // so plainly, because the raw Graph error is easy to misread.
                    result.ErrorMessage =
                        "Microsoft refused the restore-session read for this tenant (403). It needs the " +
                        "'BackupRestore-Restore.Read.All' application permission, which this tenant has not " +
                        "consented to yet - note that 'BackupRestore-Restore.ReadWrite.All' does NOT grant it. " +
                        "Check the tenant's granted roles under Settings, and let the nightly permission task " +
                        "finish rolling the consent out.";
                }

                // The log keeps the original exception message even when ErrorMessage was replaced
                // with the consent explanation above.
                result.Log.Error("Could not read restore sessions: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Recognises the 403 Graph returns when the tenant has not granted
        /// BackupRestore-Restore.Read.All. The message is matched on.
        /// </summary>
        private static bool LooksLikeMissingConsent(string message)
        {
            // Null or empty gives false. Example: "Response status code does not indicate success:
            // Forbidden (403)." matches on both terms, while "error 403" with neither parentheses
            // nor "Forbidden" does not; any text containing "forbidden" in any case matches, even
            // if it is not an HTTP error.
            return !string.IsNullOrEmpty(message) &&
                   (message.IndexOf("Forbidden", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("(403)", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// The restore point preference takes "latest" or "oldest"; anything else is rejected.
        /// </summary>
        private static string NormalisePreference(string preference)
        {
            // Null, empty or whitespace-only input defaults to "latest". Matching ignores case but
            // the return is always the lowercase spelling, so "OLDEST" gives "oldest"; input is
            // not trimmed, so " oldest" falls through and throws.
            if (string.IsNullOrWhiteSpace(preference))
            {
                return "latest";
            }

            if (string.Equals(preference, "oldest", StringComparison.OrdinalIgnoreCase))
            {
                return "oldest";
            }

            if (string.Equals(preference, "latest", StringComparison.OrdinalIgnoreCase))
            {
                return "latest";
            }

            // Anything left reaches here, for example "newest" or "latest " with a trailing space.
            throw new ArgumentException(
                $"Unknown restore point preference '{preference}'. " +
                "Expected 'latest' or 'oldest'.",
                nameof(preference));
        }

        /// <summary>
        /// The restore destination takes "inPlace" or "new"; anything else is rejected.
        /// </summary>
        private static string NormaliseDestinationType(string destinationType)
        {
            // Null, empty or whitespace-only input defaults to "inPlace". Matching ignores case
            // but the return is the exact spelling, so "INPLACE" gives "inPlace" and "New" gives
            // "new"; untrimmed input such as "new " throws below.
            if (string.IsNullOrWhiteSpace(destinationType))
            {
                return "inPlace";
            }

            if (string.Equals(destinationType, "new", StringComparison.OrdinalIgnoreCase))
            {
                return "new";
            }

            if (string.Equals(destinationType, "inPlace", StringComparison.OrdinalIgnoreCase))
            {
                return "inPlace";
            }

            throw new ArgumentException(
                $"Unknown restore destination '{destinationType}'. " +
                "Expected 'inPlace' or 'new'.",
                nameof(destinationType));
        }

        /// <summary>
        /// Maps a SDK session onto the panel DTO, including nested status and error details.
        /// </summary>
        private static void ApplySession(M365BackupRestoreSession target, BackupRestoreGraphClient.RestoreSessionItem session, string workloadName)
        {
            // A null session leaves the target untouched; GetM365BackupRestoreSessions still adds
            // that blank target to its list.
            if (session == null)
            {
                return;
            }

            target.SessionId = session.Id;
            // The session's own workload wins; workloadName is used only when it is null.
            target.Workload = session.Workload ?? workloadName;
            target.Status = session.Status;
            target.CreatedDateTime = session.CreatedDateTime;
            target.CompletionDateTime = session.CompletionDateTime;
            // Display name is preferred and the id is the fallback; the null-conditional chain
            // yields null when CreatedBy, its Application or User part is missing.
            target.CreatedByApplication = session.CreatedBy?.Application?.DisplayName ?? session.CreatedBy?.Application?.Id;
            target.CreatedByUser = session.CreatedBy?.User?.DisplayName ?? session.CreatedBy?.User?.Id;

            // Without an ArtifactCount the four counters keep the defaults the DTO gives them.
            if (session.ArtifactCount != null)
            {
                target.TotalArtifacts = session.ArtifactCount.Total;
                target.CompletedArtifacts = session.ArtifactCount.Completed;
                target.InProgressArtifacts = session.ArtifactCount.InProgress;
                target.FailedArtifacts = session.ArtifactCount.Failed;
            }

            // A null Artifacts collection becomes an empty list, so target.Artifacts is never null
            // after this point; restore point and error fields on each row are null when those
            // nested objects are absent.
            target.Artifacts = (session.Artifacts ?? new List<BackupRestoreGraphClient.RestoreArtifactItem>())
                .Select(a => new M365BackupRestoreArtifact
                {
                    Id = a.Id,
                    Status = a.Status,
                    DestinationType = a.DestinationType,
                    RestorePointId = a.RestorePoint?.Id,
                    RestorePointDateTime = a.RestorePoint?.ProtectionDateTime,
                    StartDateTime = a.StartDateTime,
                    CompletionDateTime = a.CompletionDateTime,
                    RestoredSiteWebUrl = a.RestoredSiteWebUrl,
                    RestoredSiteName = a.RestoredSiteName,
                    RestoredFolderId = a.RestoredFolderId,
                    ErrorCode = a.Error?.Code,
                    ErrorMessage = a.Error?.Message
                })
                .ToList();

            // The session-level error is copied as "Code: Message" only while the target has no
            // message yet, for example Code "accessDenied" and Message "Denied" give
            // "accessDenied: Denied"; a null code gives ": Denied". Artifact errors stay on their
            // own rows and are not merged here.
            if (session.Error != null && string.IsNullOrEmpty(target.ErrorMessage))
            {
                target.ErrorMessage = $"{session.Error.Code}: {session.Error.Message}";
            }
        }
        /// <summary>
        /// Like the restore-session read, any exception is caught and returned in ErrorMessage and
        /// Log, so an empty Sites list alone does not mean the tenant has no sites.
        /// </summary>
        public async Task<M365BackupSiteListResult> GetM365BackupSites(OrganizationO365Settings o365Settings)
        {
            var result = new M365BackupSiteListResult();

            try
            {
                var client = CreateBackupRestoreClient(o365Settings);
                var sites = await client.SearchSitesAsync();

                // GUIDs mean nothing to an operator, so rows are labelled with the display
                // name and keep the id on the side for whoever needs to cross-check.
                result.Sites = sites
                    .Where(s => !String.IsNullOrEmpty(s.Id))
                    .Select(s => new M365BackupSite
                    {
                        SiteId = s.Id,
                        DisplayName = String.IsNullOrEmpty(s.DisplayName) ? s.Name : s.DisplayName,
                        Url = s.WebUrl
                    })
                    .OrderBy(s => s.DisplayName)
                    .ToList();

                result.Log.Info($"Found {result.Sites.Count} SharePoint site(s).");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Listing SharePoint sites failed: " + ex.Message);
            }

            return result;
        }
        /// <summary>
        /// daysBefore goes to the billing client's invoice listing. Two clients cooperate: the
        /// first lists invoices, the V2 client runs the asynchronous line-item export for each one.
        /// Any exception is logged and rethrown, and WriteEnd runs in the finally block on every
        /// path.
        /// </summary>
        public async Task<PartnerCenterInvoice[]> GetPartnerInvoicesAsync(int daysBefore)
        {
            TalleRex.Base.Log.Log.WriteStart($"{nameof(GetPartnerInvoicesAsync)}, daysBefore: {daysBefore}");
            try
            {
                var results = new List<PartnerCenterInvoice>();
                var api = new PartnerCenterApiClientBilling(TalleRexApplicationClientId, TalleRexApplicationClientSecret, CSPartnerId, ApiAuthRefreshToken, HttpClientFactory);
                var apiv2 = new PartnerCenterRestApiClientBillingV2(TalleRexApplicationDisplayName, CSPartnerId, TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                var invoices = await api.GetAllInvoicesAsync(daysBefore);

                foreach (var invoice in invoices)
                {
                    TalleRex.Base.Log.Log.WriteInfo($"Request OperationLocation Invoice: {invoice.Id}");
                    // Each invoice gets its own export operation; the location returned here is
                    // the handle every later status request polls.
                    var operationLocation = await apiv2.GetInvoiceItemsOperationLocation(invoice.Id);
                    TalleRex.Base.Log.Log.WriteInfo($"OperationLocation: '{operationLocation}'");

                    TalleRex.Base.Log.Log.WriteInfo("Request OperationStatus");
                    var operationStatus = await apiv2.GetOperationStatus(operationLocation);

                    // Only "running", "notstarted" and "processing" (compared case-insensitively)
                    // keep the loop polling; any other status, such as "succeeded" or "failed",
                    // exits it.
                    while (operationStatus.Status.EqualsCI("running") || operationStatus.Status.EqualsCI("notstarted") || operationStatus.Status.EqualsCI("processing"))
                    {
                        // A pending status without RetryAfter ends the whole method at once,
                        // returning only invoices finished so far; the current invoice and any
                        // after it are left out.
                        if (operationStatus.RetryAfter == null) return results.ToArray();
                        TalleRex.Base.Log.Log.WriteInfo($"Operation status: {operationStatus.Status}. Delay on {operationStatus.RetryAfter.Value.Seconds}s");
                        // RetryAfter is a time span and is passed to Thread.Sleep as it is, so a
                        // RetryAfter of 5 seconds blocks this thread for 5 seconds before polling
                        // again. The wait blocks the calling thread rather than awaiting.
                        Thread.Sleep(operationStatus.RetryAfter.Value);
                        operationStatus = await apiv2.GetOperationStatus(operationLocation);
                    }

                    TalleRex.Base.Log.Log.WriteInfo($"OperationStatus: '{operationStatus.Status}'");

                    // A failed export logs its error and moves to the next invoice without adding
                    // this one to the results.
                    if (operationStatus.Status.EqualsCI("failed"))
                    {
                        TalleRex.Base.Log.Log.WriteInfo($"Error: '{operationStatus.Error?.Message}'");
                        continue;
                    }

                    // Every status other than the three pending ones and "failed" reaches this
                    // point, and ResourceLocation is dereferenced directly.
                    TalleRex.Base.Log.Log.WriteInfo($"ResourceLocation: '{operationStatus.ResourceLocation.RootDirectory}'");
                    TalleRex.Base.Log.Log.WriteInfo("Download Files to memory");
                    var downloadblobs = await PartnerCenterRestApiClientBillingV2.DownloadBlobs(operationStatus.ResourceLocation);

                    var items = new List<PartnerCenterInvoiceItem>();
                    foreach (var blob in downloadblobs)
                    {
                        // Items from all blobs are concatenated in blob order; a parse error in
                        // any blob propagates out of the loop to the catch block, failing the
                        // whole call.
                        items.AddRange(ParseInvoiceItemsBlob(blob, invoice));
                    }
                    // The items are set on the same invoice object the first client returned, and
                    // that object is what goes into the results.
                    invoice.Items = items.ToArray();
                    TalleRex.Base.Log.Log.WriteInfo($"Invoice {invoice.Id}: {downloadblobs.Length} blob(s), {invoice.Items.Length} line item(s)");

                    results.Add(invoice);
                }

                return results.ToArray();
            }
            catch (Exception e)
            {
                TalleRex.Base.Log.Log.WriteError(e);
                throw;
            }
            finally
            {
                TalleRex.Base.Log.Log.WriteEnd(nameof(GetPartnerInvoicesAsync));
            }
        }

        /// <summary>
        /// Reads one downloaded resource blob into Invoice Item rows.
        ///
        /// The blob is JSON Lines: one complete JSON object per physical line. Walking it
        /// line by line puts every record on its own line number for diagnostics.
        ///
        /// A malformed JSON line is NOT skipped: it is logged and the error is rethrown.
        /// </summary>
        private static List<PartnerCenterInvoiceItem> ParseInvoiceItemsBlob(BillingBlobData blob, PartnerCenterInvoice invoice)
        {
            // The whole blob is read from its in-memory byte array; StreamReader defaults to UTF-8
            // and detects a byte order mark.
            using var ms = new MemoryStream(blob.FileData);
            using var sr = new StreamReader(ms);
            var items = new List<PartnerCenterInvoiceItem>();
            var lineNumber = 0;

            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();
                lineNumber++;
                // Blank and whitespace-only lines, such as a trailing newline at the end of the
                // blob, produce no item.
                if (string.IsNullOrWhiteSpace(line)) continue;

                PartnerCenterInvoiceItem item;
                try
                {
                    // A line containing just null deserialises to null and is dropped by the check
                    // below rather than added.
                    item = JsonConvert.DeserializeObject<PartnerCenterInvoiceItem>(line);
                }
                catch (JsonException jex)
                {
                    TalleRex.Base.Log.Log.WriteError(
                        $"Cannot parse invoice {invoice.Id} line {lineNumber}: {TruncateForLog(line)}", jex);
                    // The bare throw keeps the original stack trace; the log entry before it adds
                    // the invoice id and line number that the JSON exception lacks.
                    throw;
                }
                if (item != null) items.Add(item);
            }

            return items;
        }

        /// <summary>Record text can run to several kilobytes, which would bury the diagnostic.</summary>
        private static string TruncateForLog(string record)
        {
            // Example: a 5000-character record is logged as its first 2000 characters plus "...",
            // 2003 in all; records of 2000 characters or fewer are logged unchanged.
            const int max = 2000;
            return record.Length <= max ? record : record.Substring(0, max) + "...";
        }
        
        /// <summary>
        /// Builds a blob client from the tenant application credentials and the storage account,
        /// then lists file properties in ContainerName by blocking on .Result, so any failure
        /// surfaces as an AggregateException.
        /// </summary>
        public FileProperties[] GetPstArchivesProperties(string tenantId, string storageAccountName)
        {
            var clientId = TalleRexTenantApplicationClientId;
            var secret = TalleRexTenantApplicationClientSecret;
            var tenantClient = new AzureBlobClientOptions(tenantId, clientId, secret, storageAccountName);
            var azureStorageApiClient = new AzureBlobStorageApiClient(tenantClient);
            return azureStorageApiClient.GetFilesProperties(ContainerName).Result;
        }
        
        /// <summary>
        /// Same client setup as the listing; the whole archive is returned as one byte array held
        /// in memory, and failures surface as AggregateException through .Result.
        /// </summary>
        public byte[] GetPstArchiveContent(string tenantId, string fileName, string storageAccountName)
        {
            var clientId = TalleRexTenantApplicationClientId;
            var secret = TalleRexTenantApplicationClientSecret;
            var tenantClient = new AzureBlobClientOptions(tenantId, clientId, secret, storageAccountName);
            var azureStorageApiClient = new AzureBlobStorageApiClient(tenantClient);
            return azureStorageApiClient.GetPstArchiveContent(ContainerName, fileName).Result;
        }

        /// <summary>
        /// Unlike the two calls above, this client is built from the storage account key rather
        /// than tenant credentials; the NodaTime system clock passed in gives it the current time.
        /// </summary>
        public Uri GetPstArchiveSasUri(string fileName, string storageAccountName, string key)
        {
            return new AzureBlobStorageApiClient(storageAccountName, key).GetFileSasUri(ContainerName, fileName, SystemClock.Instance);
        }

        public OAuth2PermissionGrantReportItem[] GetOAuth2PermissionGrantsReport(OrganizationO365Settings o365Settings)
        {
            WriteStart(nameof(GetOAuth2PermissionGrantsReport));
            try
            {
                // GetClientParameters is called only for its tenantId out value; its return value
                // is discarded.
                GetClientParameters(o365Settings, out var tenantId);
                var client = new GraphRestApiClientServicePrincipals(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // A null report becomes an empty array, so callers can enumerate the result
                // without a null check.
                return client.GetOAuth2PermissionGrantsReport() ?? Array.Empty<OAuth2PermissionGrantReportItem>();
            }
            catch (Exception e)
            {
                WriteError(nameof(GetOAuth2PermissionGrantsReport), e);
                throw;
            }
            finally
            {
                WriteEnd(nameof(GetOAuth2PermissionGrantsReport));
            }
        }

        public OAuth2PermissionGrantsPage GetOAuth2PermissionGrantsReportPage(OrganizationO365Settings o365Settings, int pageSize, string? pageToken)
        {
            WriteStart(nameof(GetOAuth2PermissionGrantsReportPage));
            try
            {
                GetClientParameters(o365Settings, out var tenantId);
                var client = new GraphRestApiClientServicePrincipals(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // pageSize and pageToken go to the client unchanged.
                var page = client.GetOAuth2PermissionGrantsReportPage(pageSize, pageToken);
                // A null page is replaced by a new page whose Items is an empty array; its other
                // fields keep their defaults.
                if (page == null)
                {
                    page = new OAuth2PermissionGrantsPage();
                    page.Items = Array.Empty<OAuth2PermissionGrantReportItem>();
                }
                return page;
            }
            catch (Exception e)
            {
                WriteError(nameof(GetOAuth2PermissionGrantsReportPage), e);
                throw;
            }
            finally
            {
                WriteEnd(nameof(GetOAuth2PermissionGrantsReportPage));
            }
        }

        /// <summary>
        /// Shared by the three Copilot methods below, so each call builds a fresh client for the
        /// tenant resolved from the settings.
        /// </summary>
        private GraphRestApiClientCopilot GetGraphCopilotClient(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var tenantId);
            return new GraphRestApiClientCopilot(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        public CopilotUsageUserDetailItem[] GetCopilotUsageUserDetail(OrganizationO365Settings o365Settings, string period)
        {
            WriteStart(nameof(GetCopilotUsageUserDetail));
            try
            {
                var client = GetGraphCopilotClient(o365Settings);
                // period is passed unchanged, and a null answer becomes an empty array.
                return client.GetCopilotUsageUserDetail(period) ?? Array.Empty<CopilotUsageUserDetailItem>();
            }
            catch (Exception e)
            {
                WriteError(nameof(GetCopilotUsageUserDetail), e);
                throw;
            }
            finally
            {
                WriteEnd(nameof(GetCopilotUsageUserDetail));
            }
        }

        public string GetCopilotUserCountSummary(OrganizationO365Settings o365Settings, string period)
        {
            WriteStart(nameof(GetCopilotUserCountSummary));
            try
            {
                var client = GetGraphCopilotClient(o365Settings);
                // Returns the raw JSON text from the client without parsing it; a null answer
                // passes through as null.
                return client.GetCopilotUserCountSummaryJson(period);
            }
            catch (Exception e)
            {
                WriteError(nameof(GetCopilotUserCountSummary), e);
                throw;
            }
            finally
            {
                WriteEnd(nameof(GetCopilotUserCountSummary));
            }
        }

        /// <summary>
        /// Same shape as the summary call: a fresh client, the period passed through and the raw
        /// JSON returned.
        /// </summary>
        public string GetCopilotUserCountTrend(OrganizationO365Settings o365Settings, string period)
        {
            WriteStart(nameof(GetCopilotUserCountTrend));
            try
            {
                var client = GetGraphCopilotClient(o365Settings);
                return client.GetCopilotUserCountTrendJson(period);
            }
            catch (Exception e)
            {
                WriteError(nameof(GetCopilotUserCountTrend), e);
                throw;
            }
            finally
            {
                WriteEnd(nameof(GetCopilotUserCountTrend));
            }
        }

        public async Task<bool> CheckCustomerAgreementsExistanse(string customerId)
        {
            try
            {
                // True when Partner Center returns at least one agreement; a null collection makes
                // Any throw, which is logged and rethrown like any other failure.
                var agreements = await PartnerCenterApiClientCustomers.Value.GetCustomerAgreements(customerId);
                return agreements.Any();
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("CheckCustomerAgreementsExistanse. customerId=" + customerId, ex);
                throw;
            }
        }

        public async Task CreateCustomerAgreement(
            string customerId,
            string firstName,
            string lastName,
            string email,
            string phoneNumber,
            DateTime dateAgreedUtc,
            Guid? attestationId = default)
        {
            try
            {
                // Looks up the partner user named by PartnerUserName through Graph with the
                // partner application's credentials; only its ObjectId is used, passed along with
                // the agreement below.
                var partner = new MicrosoftGraphApiClient(
                        TalleRexApplicationClientId,
                        TalleRexApplicationClientSecret,
                        CSPartnerId,
                        true,
                        this.HttpClientFactory)
                    .GetUser(this.PartnerUserName);

                // attestationId is optional and is the value CreateEnhancedAttestation returns.
                var agreement = new MSCloudAgreement
                {
                    DateAgreedUtc = dateAgreedUtc,
                    AttestationId = attestationId,
                    Contact = new AgreementContact
                    {
                        FirstName = firstName,
                        LastName = lastName,
                        Email = email,
                        PhoneNumber = phoneNumber
                    }
                };
                TalleRex.Base.Log.Log.WriteInfo(
                    $"CreateCustomerAgreement. " +
                    $"partnerAdmin.ObjectId={partner.ObjectId}, attestationId={attestationId}");

                await PartnerCenterApiClientCustomers.Value.CreateCustomerAgreement(customerId, partner.ObjectId, agreement);
            }
            catch (Exception e)
            {
                // Any exception here, including a failed Graph lookup, becomes a
                // BusinessErrorException with code "CreateCustomerAgreement" and is logged as a
                // warning; the original exception is not attached. When the message says a
                // partner-confirmed agreement already exists, " New Agreement was not created." is
                // appended.
                var errorMessage = e.Message.Contains("A partner confirmed agreement already exists for the customer", StringComparison.InvariantCultureIgnoreCase)
                    ? $"{e.Message} New Agreement was not created."
                    : e.Message;

                TalleRex.Base.Log.Log.WriteWarning(errorMessage);
                throw new BusinessErrorException(new []
                {
                    new BusinessError
                    {
                        Message = errorMessage,
                        Code = "CreateCustomerAgreement"
                    }
                });
            }
        }

        /// <summary>Retrieve the attestation Id which required when creating an microsoft CSP agreemnet</summary>
        public async Task<Guid> CreateEnhancedAttestation(
            string country,
            string language,
            string companyName,
            string firstName,
            string lastName,
            string email,
            string phoneNumber)
        {
            try
            {
                // Parameters map one to one onto the request, with the contact's names sent as the
                // signatory.
                var request = new EnhancedAttestationRequest
                {
                    Country = country,
                    Language = language,
                    CompanyName = companyName,
                    SignatoryFirstName = firstName,
                    SignatoryLastName = lastName,
                    EmailAddress = email,
                    PhoneNumber = phoneNumber
                };

                var response = await PartnerCenterApiClientCustomers.Value.CreateEnhancedAttestation(request);

                TalleRex.Base.Log.Log.WriteInfo(
                    $"CreateEnhancedAttestation. " +
                    $"attestationId={response.AttestationId}");

                // This id is what CreateCustomerAgreement takes as attestationId, and
                // GetEnhancedAttestationStatus looks it up.
                return response.AttestationId;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("CreateEnhancedAttestation", ex);
                throw;
            }
        }

        public async Task<string> GetEnhancedAttestationStatus(Guid attestationId)
        {
            try
            {
                // The status string from Partner Center is logged and returned as is, without
                // mapping.
                var result = await PartnerCenterApiClientCustomers.Value.GetEnhancedAttestationStatus(attestationId);
                TalleRex.Base.Log.Log.WriteInfo(
                    $"GetEnhancedAttestationStatus. " +
                    $"attestationId={attestationId}, " +
                    $"status={result.Status}");
                return result.Status;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError($"GetEnhancedAttestationStatus. " +
                                   $"attestationId={attestationId}", ex);
                throw;
            }
        }

        public async Task<MSCloudAgreement[]> GetCustomerAgreements(string customerId)
        {
            try
            {
                // Uses the same shared customer client as the existence check and returns its
                // array unchanged, null included.
                return await PartnerCenterApiClientCustomers.Value.GetCustomerAgreements(customerId);
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetCustomerAgreements. customerId=" + customerId, ex);
                throw;
            }
        }

        /// <inheritdoc />
        public async Task<O365ContractsResult> GetResellerContracts()
        {
            TalleRex.Base.Log.Log.WriteStart(nameof(GetResellerContracts));
            // IsSuccess is set to true up front; on failure no result is returned, because the
            // catch throws whatever this.Throw produces from the exception.
            var result = new O365ContractsResult
            {
                IsSuccess = true
            };
            try
            {
                result.Value = await PartnerCenterApiClientCustomers.Value.GetCustomers();
                return result;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(ex);
                throw this.Throw(ex);
            }
            finally 
            {
                TalleRex.Base.Log.Log.WriteEnd(nameof(GetResellerContracts));
            }
        }

        public async Task<BoolResult> CustomerExist(Guid tenantId)
        {
            TalleRex.Base.Log.Log.WriteStart(nameof(CustomerExist));
            // The tenant id is logged through a format string before the call, so it appears in
            // the log even when the lookup fails.
            TalleRex.Base.Log.Log.WriteInfo("Guid : {0}", tenantId);
            try
            {               
                // The client's BoolResult is returned directly, with no wrapping or null handling.
                return await PartnerCenterApiClientCustomers.Value.IsCustomerExists(tenantId);
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(nameof(CustomerExist), ex);
                throw;
            }
            finally
            {
                TalleRex.Base.Log.Log.WriteEnd(nameof(CustomerExist));
            }
        }
    }
}
