/*
 * Implements the domain, Windows update and PST search parts of the Microsoft Online provider,
 * plus analyzed-email remediation and threat submission. Most Windows update and domain methods
 * build a Graph client for each call from the organization's tenant id and the tenant application
 * credentials. Most domain methods also log start and end and pass failures through Throw.
 * SearchPstArchiveChunk scans a source PST in time-limited chunks and copies mail that passes the
 * date, keyword and address filters into a results folder of a second PST. Between calls it keeps
 * a JSON checkpoint so the next call resumes where the last one stopped, and it removes that file
 * once every folder is scanned. The remediation and submission methods validate the request first
 * and report failures in the result's Error field instead of throwing.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Microsoft.Graph;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using ApiTypes = TalleRex.Core.Providers.MicrosoftOnline.Api;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    /// <summary>
    /// Microsoft Online services provider.
    /// </summary>
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        public void AssignWindowsUpdateRing(OrganizationO365Settings settings, string ringId, string groupId)
        {
            // Format "D" renders the tenant GUID as 8-4-4-4-12 hyphenated hex groups without
            // braces, the form the Graph clients take as tenant id.
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            // The client lives only for this call and uses the tenant application credentials with
            // the shared HttpClientFactory.
            var client = new GraphRestApiClientWindowsUpdateRings(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            client.AssignWindowsUpdateRing(ringId, groupId);
        }

        public void DeleteWindowsUpdateRing(OrganizationO365Settings settings, string ringId)
        {
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            var client = new GraphRestApiClientWindowsUpdateRings(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            client.DeleteWindowsUpdateRing(ringId);
        }

        /// <summary>
        /// Awaits the ring states for one Azure AD device id from the Graph client built for these
        /// settings.
        /// </summary>
        public async Task<DeviceUpdateRingState[]> GetDeviceUpdateRingStates(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            return await this.GetGraphApiClient(settings).GetDeviceUpdateRingStates(azureAdDeviceId);
        }

        public string SetWindowsFeatureUpdateProfile(OrganizationO365Settings settings, WindowsFeatureUpdateProfile profile)
        {
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            var client = new GraphRestApiClientWindowsFeatureUpdateProfiles(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);

            return client.SetWindowsFeatureUpdateProfile(profile);
        }

        public void AssignWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId, string groupId)
        {
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            var client = new GraphRestApiClientWindowsFeatureUpdateProfiles(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            client.AssignWindowsFeatureUpdateProfile(profileId, groupId);
        }

        public void DeleteWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId)
        {
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            var client = new GraphRestApiClientWindowsFeatureUpdateProfiles(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            client.DeleteWindowsFeatureUpdateProfile(profileId);
        }

        #region Office365 doamins

        public O365DomainInfoResult AddO365Domain(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("AddO365Domain");
            Log.WriteInfo("Domain: {0}", domainName);
            var result = new O365DomainInfoResult() { IsSuccess = true };
            // Validation problems come back as errors inside the result rather than as exceptions.
            // The method returns before the try block when IsSuccess is false after the check.
            if (!CheckParameters(settings, domainName, result).IsSuccess)
            {
                return result;
            }
            try
            {
                string tenantId = settings.TenantId.Value.ToString("D");
                return GetDomainsClient(tenantId).AddO365Domain(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                // Logs the failure, then throws whatever Throw builds from it; the finally block
                // still writes the end log entry.
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("AddO365Domain");
            }
        }

        /// <summary>
        /// Builds a domains client on the tenant application credentials for the given tenant id
        /// string; each call returns a new instance.
        /// </summary>
        private ApiTypes.MicrosoftGraphApiClientDomains GetDomainsClient(string tenantId)
        {
            return new ApiTypes.MicrosoftGraphApiClientDomains(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
        }

        /// <summary>
        /// Checks the domain name first, then the tenant id, and stops at the first failure, so a
        /// result gets at most one error from here. It returns the same result object it was given,
        /// which lets callers test IsSuccess inline.
        /// </summary>
        private static ResultObject CheckParameters(OrganizationO365Settings settings, string domainName, ResultObject result)
        {
            if (string.IsNullOrEmpty(domainName))
            {
                result.AddError(new NullReferenceException("domainName").Message, null);
                return result;
            }
            if (!settings.TenantId.HasValue)
            {
                result.AddError(new NullReferenceException("Office 365 TenantId is not set").Message, null);
                return result;
            }
            return result;
        }

        public ResultObject RemoveO365Domain(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("RemoveO365Domain");
            Log.WriteInfo("Domain: {0}", domainName);
            var result = new ResultObject() { IsSuccess = true };
            if (!CheckParameters(settings, domainName, result).IsSuccess)
            {
                return result;
            }
            try
            {
                string tenantId = settings.TenantId.Value.ToString("D");
                return GetDomainsClient(tenantId).RemoveO365Domain(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("RemoveO365Domain");
            }
        }

        public async Task<IList<O365DomainDependencyInfo>> GetO365DomainDependencies(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("GetO365DomainDependencies");
            Log.WriteInfo("Domain: {0}", domainName);
            // This overload throws ArgumentException instead of filling a result, and it runs
            // before the try block, so a bad argument leaves without the error log and without the
            // end log entry.
            CheckParameters(settings, domainName);
            try
            {
                string tenantId = settings.TenantId.Value.ToString("D");
                return await GetDomainsClient(tenantId).GetO365DomainDependencies(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("GetO365DomainDependencies");
            }
        }

        public O365DomainInfo GetO365Domain(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("GetO365Domain");
            Log.WriteInfo("Domain: {0}", domainName);
            CheckParameters(settings, domainName);
            try
            {
                string tenantId = settings.TenantId.Value.ToString("D");
                return GetDomainsClient(tenantId).GetO365Domain(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("GetO365Domain");
            }
        }

        /// <summary>
        /// Throwing counterpart of the result-based check, used by the methods that return plain
        /// data; the checks run in the same order, domain name then tenant id.
        /// </summary>
        private static void CheckParameters(OrganizationO365Settings settings, string domainName)
        {
            if (string.IsNullOrEmpty(domainName))
                throw new ArgumentException("domainName");
            if (!settings.TenantId.HasValue)
                throw new ArgumentException("Office 365 TenantId is not set");
        }

        public O365DomainVerificationDns GetO365DomainVerificationDns(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("GetO365DomainVerificationDns");
            Log.WriteInfo("Domain: {0}", domainName);
            CheckParameters(settings, domainName);
            try
            {
                string tenantId = settings.TenantId.Value.ToString("D");
                return GetDomainsClient(tenantId).GetO365DomainVerificationDns(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("GetO365DomainVerificationDns");
            }
        }

        public ResultObject VerifyO365Domain(OrganizationO365Settings settings, string domainName)
        {
            Log.WriteStart("VerifyO365Domain");
            Log.WriteInfo("Domain: {0}", domainName);
            var result = new ResultObject() { IsSuccess = true };
            if (!CheckParameters(settings, domainName, result).IsSuccess)
            {
                return result;
            }
            // An already verified domain (Status true) returns success without asking Graph to
            // verify again. GetO365Domain does its own logging and may throw, and this call sits
            // outside the try block.
            if (this.GetO365Domain(settings, domainName).Status)
            {
                return result;
            }
            try
            {
                var tenantId = settings.TenantId.Value.ToString("D");
                return GetDomainsClient(tenantId).VerifyO365Domain(domainName);
            }
            catch (Exception err)
            {
                Log.WriteError(err);
                throw Throw(err);
            }
            finally
            {
                Log.WriteEnd("VerifyO365Domain");
            }
        }

        /// <summary>
        /// Reads every domain of the tenant. It first authenticates with the tenant application
        /// credentials. If that call fails with a 401 wrapped in an AggregateException, it retries
        /// once through the partner application, using the stored refresh token.
        /// </summary>
        public List<O365DomainInfo> GetO365AllTenantDomains(OrganizationO365Settings settings)
        {
            if (!settings.TenantId.HasValue)
            {
                throw new ArgumentException("TenantId is null");
            }
            var tenantDomain = settings.TenantId.Value.ToString("D");
            try
            {
                return new ApiTypes.GraphRestApiClientDomains(tenantDomain, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory)
                    .GetO365Domains().ToList();
            }
            catch (AggregateException exc)
            {
                // Qualifies only when the inner exception is an HttpRequestException with status
                // Unauthorized; any other inner exception or status, or an exception that is not
                // an AggregateException, propagates unchanged.
                if (exc.InnerException is System.Net.Http.HttpRequestException && (exc.InnerException as System.Net.Http.HttpRequestException)?.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return new ApiTypes.GraphRestApiClientDomains(TalleRexApplicationDisplayName, CSPartnerId, tenantDomain, TalleRexApplicationClientId, TalleRexApplicationClientSecret, this.ApiAuthRefreshToken, this.HttpClientFactory)
                        .GetO365Domains().ToList();
                }
                // A bare throw keeps the original stack trace of the aggregate exception.
                throw;
            }
        }

        /// <summary>
        /// Maps the DNS records Graph reports for the domain onto the provider's DnsRecord type.
        /// </summary>
        public List<DnsRecord> GetO365DomainDnsRecords(string domain, OrganizationO365Settings settings)
        {
            Log.WriteStart("GetO365DomainDnsRecords");
            try
            {
                // The check sits inside the try block, so a missing domain is logged and passed
                // through Throw like any other failure.
                if (string.IsNullOrEmpty(domain))
                {
                    throw new Exception("Domain is not set");
                }
                var graphApiClient = this.GetGraphApiClient(settings);
                // ToArray materializes the records once, so the logging loop and the mapping below
                // see the same set.
                var records = graphApiClient.GetDomainDnsRecord(domain).ToArray();
                foreach (var item in records)
                {
                    Log.WriteInfo($"Dns Record Label='{item.Label}' with Type = '{item.Type}'");
                }
                return records.Select(x =>
                {
                    // The Graph type string is upper-cased before Enum.Parse, so "Mx" becomes MX.
                    // A type with no matching DnsRecordType member throws, and the catch below
                    // logs and rethrows it, failing the whole list.
                    var o365Record = new DnsRecord()
                    {
                        RecordName = x.Label,
                        RecordType = (DnsRecordType)Enum.Parse(typeof(DnsRecordType), x.Type.ToUpperInvariant())
                    };

                    // A TTL that is missing or not an unsigned integer leaves TimeToLive at its
                    // default instead of failing.
                    if (uint.TryParse(x.Ttl, out uint ttl))
                    {
                        o365Record.TimeToLive = ttl;
                    }
                    // Only TXT, MX, CNAME and SRV get RecordData filled; any other parsed type
                    // keeps just its name, type and TTL.
                    switch (o365Record.RecordType)
                    {
                        case DnsRecordType.TXT:
                            o365Record.RecordData = x.Text;
                            break;

                        case DnsRecordType.MX:
                            o365Record.RecordData = x.MailExchange;
                            // Preference is read through .Value, so an MX record without a
                            // preference throws InvalidOperationException and ends the mapping.
                            o365Record.MxPriority = x.Preference.Value;
                            break;

                        case DnsRecordType.CNAME:
                            o365Record.RecordData = x.CanonicalName;
                            break;

                        case DnsRecordType.SRV:
                            o365Record.RecordData = x.NameTarget;
                            // Port, priority and weight are read through .Value in the same way,
                            // so a null among them throws.
                            o365Record.SrvPort = x.Port.Value;
                            o365Record.SrvPriority = x.Priority.Value;
                            o365Record.SrvWeight = x.Weight.Value;
                            break;
                    }
                    return o365Record;
                }).ToList();
            }
            catch (Exception exc)
            {
                Log.WriteError("GetO365DomainDnsRecords", exc);
                throw this.Throw(exc);
            }
            finally
            {
                Log.WriteEnd("GetO365DomainDnsRecords");
            }
        }

        #endregion Office365 doamins

        #region PST file provisioning

        /// <summary>
        /// Scans one time-limited chunk of the source PST. The counts it returns cover this call
        /// only, so the caller adds them to running totals. IsComplete false means the checkpoint
        /// file holds the resume position, and continuing takes another call with the same paths.
        /// </summary>
        public PstSearchChunkResult SearchPstArchiveChunk(FileNameContainer sourcePstPath, FileNameContainer resultPstPath,
            FileNameContainer checkpointFilePath, PstSearchFilters filters, int timeBudgetSeconds)
        {
            InitialAsposeEmailLicense();

            // Null filters are tolerated: the null-conditional reads give null text, which
            // SplitLines turns into an empty array.
            var rules = PstSearchKeywordRuleParser.Parse(SplitLines(filters?.KeywordRulesRaw));
            var fromAddresses = PstSearchFilterMatcher.SplitAddresses(filters?.FromAddresses);
            var toCcAddresses = PstSearchFilterMatcher.SplitAddresses(filters?.ToCcAddresses);

            // The result PST has to exist before it is opened writable below, so the first call
            // creates an empty one.
            EnsureResultPersonalStorageExists(resultPstPath.FileName);
            // A null checkpoint means no earlier chunk left a position, and the scan starts from
            // the first folder.
            var checkpoint = ReadCheckpoint(checkpointFilePath.FileName);

            int scanned = 0;
            int matched = 0;
            var watch = System.Diagnostics.Stopwatch.StartNew();

            // The source is opened read-only and the result PST writable. Both are disposed when
            // the chunk ends, including on the early return.
            using (PersonalStorage source = PersonalStorage.FromFile(sourcePstPath.FileName, false))
            using (PersonalStorage resultStorage = PersonalStorage.FromFile(resultPstPath.FileName, true))
            {
                // Reusing the existing folder lets matches from every chunk accumulate in one
                // place.
                FolderInfo resultsFolder = GetOrAddSearchResultsFolder(resultStorage);

                // The flattened order has to be the same on each call, since resumption skips
                // every folder listed before the checkpointed one.
                var folders = FlattenFolders(source.RootFolder);

                int startFolderIndex = 0;
                int startMessageIndex = 0;
                if (checkpoint != null)
                {
                    // The checkpoint names its folder by entry id, not by position. If that id is
                    // not found, both indexes stay 0 and the whole archive is scanned again.
                    int folderIndex = folders.FindIndex(f => f.EntryIdString == checkpoint.FolderEntryId);
                    if (folderIndex >= 0)
                    {
                        startFolderIndex = folderIndex;
                        startMessageIndex = checkpoint.MessageIndex;
                    }
                }

                for (int folderIndex = startFolderIndex; folderIndex < folders.Count; folderIndex++)
                {
                    FolderInfo currentFolder = folders[folderIndex];
                    // Only the resumed folder starts part-way through; every later folder starts
                    // at its first item.
                    int messageIndex = folderIndex == startFolderIndex ? startMessageIndex : 0;

                    // messageIndex counts every item in the folder, mail or not, so it stays a
                    // valid position for GetContents.
                    while (messageIndex < currentFolder.ContentCount)
                    {
                        // Items are read SearchBatchSize at a time from the current position; with
                        // a batch of 100 and messageIndex 250, items 250 to 349 are fetched.
                        MessageInfoCollection messages = currentFolder.GetContents(messageIndex, SearchBatchSize);
                        // An empty batch ends the folder even if ContentCount reports more items,
                        // which keeps the while loop from spinning.
                        if (messages.Count == 0)
                        {
                            break;
                        }

                        foreach (MessageInfo messageInfo in messages)
                        {
                            // Incremented before the item is handled, so the saved index points at
                            // the next unread item; a checkpoint written after item 0 stores 1.
                            messageIndex++;
                            // Non-mail items advance the position but count as neither scanned nor
                            // matched.
                            if (IsMailMessage(messageInfo))
                            {
                                scanned++;
                                if (TryExtractAndMatch(source, resultsFolder, messageInfo, filters, rules,
                                    fromAddresses, toCcAddresses))
                                {
                                    matched++;
                                }
                            }

                            // The budget is checked after each item, so a chunk handles at least
                            // one item once it reaches a non-empty folder; with timeBudgetSeconds
                            // 0 it stops after a single item.
                            if (watch.Elapsed.TotalSeconds >= timeBudgetSeconds)
                            {
                                WriteCheckpoint(checkpointFilePath.FileName, currentFolder.EntryIdString, messageIndex);
                                return new PstSearchChunkResult
                                {
                                    ItemsScannedDelta = scanned,
                                    ItemsMatchedDelta = matched,
                                    IsComplete = false
                                };
                            }
                        }
                    }
                }

                // After a full pass the checkpoint is removed, so a later call starts a new scan
                // instead of resuming.
                if (File.Exists(checkpointFilePath.FileName))
                {
                    File.Delete(checkpointFilePath.FileName);
                }

                return new PstSearchChunkResult
                {
                    ItemsScannedDelta = scanned,
                    ItemsMatchedDelta = matched,
                    IsComplete = true
                };
            }
        }

        /// <summary>
        /// FileMode.Append creates a missing file and writes at its end, while FileMode.Create
        /// replaces any existing content, so passing false starts the file over. The stream is
        /// closed after each chunk.
        /// </summary>
        public void WriteLocalFileChunk(FileNameContainer path, byte[] data, bool append)
        {
            using (FileStream destination = new FileStream(path.FileName,
                append ? FileMode.Append : FileMode.Create, FileAccess.Write))
            {
                destination.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns true only when the message was extracted, passed every filter and was copied
        /// into the results folder.
        /// </summary>
        private static bool TryExtractAndMatch(PersonalStorage source, FolderInfo resultsFolder, MessageInfo messageInfo,
            PstSearchFilters filters, List<PstSearchKeywordRule> rules,
            List<string> fromAddresses, List<string> toCcAddresses)
        {
            MapiMessage message;
            try
            {
                message = source.ExtractMessage(messageInfo);
            }
            catch
            {
                // A message that cannot be extracted counts as a non-match; the caller has already
                // counted it as scanned.
                return false;
            }

            // The extracted message is disposed after it is copied or rejected.
            using (message)
            {
                if (!MatchesFilters(message, filters, rules, fromAddresses, toCcAddresses))
                {
                    return false;
                }
                resultsFolder.AddMessage(message);
                return true;
            }
        }

        /// <summary>
        /// Filters run in a fixed order: date, keywords, sender, then To/Cc. The first failure ends
        /// the check.
        /// </summary>
        private static bool MatchesFilters(MapiMessage message, PstSearchFilters filters,
            List<PstSearchKeywordRule> rules,
            List<string> fromAddresses, List<string> toCcAddresses)
        {
            // DateTime.MinValue marks an unset delivery time, and in that case the client submit
            // time is used.
            var messageTime = message.DeliveryTime != DateTime.MinValue ? message.DeliveryTime : message.ClientSubmitTime;
            if (!PstSearchFilterMatcher.IsWithinDateRange(messageTime,
                filters?.DateFrom, filters?.DateTo))
            {
                return false;
            }

            if (!PstSearchKeywordRuleParser.IsMatch(message.Subject,
                message.Body, rules))
            {
                return false;
            }

            // Address and display name are joined with a space, so a filter entry can match either
            // part.
            string senderText = (message.SenderEmailAddress ?? string.Empty) + " " + (message.SenderName ?? string.Empty);
            if (!PstSearchFilterMatcher.MatchesAnyAddress(senderText, fromAddresses))
            {
                return false;
            }

            // To and Cc are matched as their display strings rather than as individual recipient
            // entries.
            string recipientText = (message.DisplayTo ?? string.Empty) + " " + (message.DisplayCc ?? string.Empty);
            return PstSearchFilterMatcher.MatchesAnyAddress(recipientText, toCcAddresses);
        }

        /// <summary>
        /// Case-insensitive prefix match on the message class, so IPM.Note and classes built on it
        /// such as IPM.Note.SMIME count as mail. IPM.Appointment does not count, and neither does a
        /// null class.
        /// </summary>
        private static bool IsMailMessage(MessageInfo messageInfo)
        {
            return messageInfo.MessageClass != null
                && messageInfo.MessageClass.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Depth-first pre-order: the root comes first and each folder comes before its subfolders.
        /// Recursion depth grows with folder nesting.
        /// </summary>
        private static List<FolderInfo> FlattenFolders(FolderInfo root)
        {
            var result = new List<FolderInfo> { root };
            foreach (FolderInfo sub in root.EnumerateFolders())
            {
                result.AddRange(FlattenFolders(sub));
            }
            return result;
        }

        /// <summary>
        /// Looks up the results folder under the root by name and adds it only when the lookup
        /// gives null.
        /// </summary>
        private static FolderInfo GetOrAddSearchResultsFolder(PersonalStorage resultStorage)
        {
            FolderInfo existing = resultStorage.RootFolder.GetSubFolder(SearchResultsFolderName);
            return existing ?? resultStorage.RootFolder.AddSubFolder(SearchResultsFolderName);
        }

        /// <summary>
        /// Creates the parent directory and an empty Unicode-format PST when no file exists at the
        /// path; an existing file is left as is.
        /// </summary>
        private static void EnsureResultPersonalStorageExists(string path)
        {
            if (File.Exists(path))
            {
                return;
            }
            string directory = System.IO.Path.GetDirectoryName(path);
            // A bare file name has no directory part, so no directory is created for it.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // Disposed at once so the file is closed before FromFile reopens it for writing.
            PersonalStorage.Create(path, FileFormatVersion.Unicode).Dispose();
        }

        /// <summary>
        /// Splits on CRLF, CR or LF. Because CRLF is listed first, a Windows line break gives one
        /// break, not an extra empty line. Empty lines are kept, and null or empty text gives an
        /// empty array.
        /// </summary>
        private static string[] SplitLines(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Array.Empty<string>();
            }
            return text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// A missing file returns null, the signal for a fresh start; a file that is present has to
        /// hold JSON for PstSearchCheckpoint.
        /// </summary>
        private static PstSearchCheckpoint ReadCheckpoint(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            string json = File.ReadAllText(path);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PstSearchCheckpoint>(json);
        }

        /// <summary>
        /// Overwrites the whole file with the folder entry id and the index of the next item to
        /// read.
        /// </summary>
        private static void WriteCheckpoint(string path, string folderEntryId, int messageIndex)
        {
            var checkpoint = new PstSearchCheckpoint
            {
                FolderEntryId = folderEntryId,
                MessageIndex = messageIndex
            };
            File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(checkpoint));
        }

        #endregion PST file provisioning

        #region EmailRemediation

        /// <summary>
        /// Reads the analyzed emails for one network message from Microsoft Graph.
        /// </summary>
        public AnalyzedEmailsResult GetAnalyzedEmails(OrganizationO365Settings o365Settings, string networkMessageId,
            DateTime startUtc, DateTime endUtc)
        {
            try
            {
                // Covers both a null settings object and an unset tenant id; like every failure
                // here, it is reported in Error instead of being thrown.
                if (o365Settings?.TenantId == null)
                {
                    return new AnalyzedEmailsResult { Error = "The organization has no Microsoft 365 tenant." };
                }
                GetClientParameters(o365Settings, out string tenantId);
                var client = new ApiTypes.MicrosoftGraphApiClientAnalyzedEmails(
                    TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
                return client.GetAnalyzedEmails(networkMessageId, startUtc, endUtc);
            }
            catch (Exception exc)
            {
                Log.WriteError("GetAnalyzedEmails", exc);
                return new AnalyzedEmailsResult { Error = "Reading analyzed emails failed: " + exc.Message };
            }
        }

        /// <summary>
        /// Starts the remediation of analyzed emails via Microsoft Graph.
        /// </summary>
        public EmailRemediationOutcome RemediateAnalyzedEmails(OrganizationO365Settings o365Settings,
            EmailRemediationRequest request)
        {
            // The request is validated before the tenant check and before any Graph call; a
            // non-null string is the validation message.
            string validationError = ApiTypes.MicrosoftGraphApiClientAnalyzedEmails.Validate(request);
            if (validationError != null)
            {
                return new EmailRemediationOutcome { Error = validationError };
            }
            try
            {
                if (o365Settings?.TenantId == null)
                {
                    return new EmailRemediationOutcome { Error = "The organization has no Microsoft 365 tenant." };
                }
                GetClientParameters(o365Settings, out string tenantId);
                var client = new ApiTypes.MicrosoftGraphApiClientAnalyzedEmails(
                    TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
                return client.Remediate(request);
            }
            catch (Exception exc)
            {
                // Exceptions are logged and turned into an outcome whose Error carries the
                // exception message, so callers test Error rather than catching.
                Log.WriteError("RemediateAnalyzedEmails", exc);
                return new EmailRemediationOutcome { Error = "Starting the remediation failed: " + exc.Message };
            }
        }

        #endregion EmailRemediation

        #region EmailSubmission

        /// <summary>
        /// Reports an email threat to Microsoft via Microsoft Graph.
        /// </summary>
        public EmailThreatSubmissionOutcome SubmitEmailThreat(OrganizationO365Settings o365Settings, EmailThreatSubmissionRequest request)
        {
            // Validate first, before any call to the tenant.
            string validationError = EmailThreatSubmissionFlow.Validate(request, out string sanitizedCode);
            if (validationError != null)
            {
                return new EmailThreatSubmissionOutcome { Error = validationError };
            }
            try
            {
                // A null settings object or an unset tenant id is reported in the outcome's Error,
                // after validation has already passed.
                if (o365Settings?.TenantId == null)
                {
                    return new EmailThreatSubmissionOutcome { Error = "The organization has no Microsoft 365 tenant." };
                }
                GetClientParameters(o365Settings, out string tenantId);

                var client = new ApiTypes.GraphRestApiClientEmailThreatSubmission(tenantId,
                    TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
                return client.Submit(request);
            }
            catch (Exception exc)
            {
                Log.WriteError("SubmitEmailThreat", exc);
                return new EmailThreatSubmissionOutcome { Error = "Reporting the message to Microsoft failed: " + exc.Message };
            }
        }

        #endregion EmailSubmission
    }
}
