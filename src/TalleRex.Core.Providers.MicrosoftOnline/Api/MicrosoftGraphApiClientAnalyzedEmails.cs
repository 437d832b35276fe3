/*
 * Queries the Microsoft Graph analyzed-emails endpoint for one NetworkMessageId over a time
 * window, and starts remediations on (message, recipient) pairs. GetAnalyzedEmails builds the
 * query URL, follows @odata.nextLink through Send until a cap stops it, and maps each JSON record
 * with MapRecord and the small token helpers. Remediate checks the request with Validate, builds
 * the JSON body and posts it through Send. Both read the status, body and Location header that
 * Send returns, and turn any unexpected status into an operator sentence through DescribeFailure.
 * The inherited Graph client used by Send is the only state the calls share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Reads and remediates analyzed emails. Every synchronous call runs the async work synchronously, on its
    /// own thread so it never competes for the caller's synchronization context. The HTTP leg goes through the
    /// Kiota request adapter of the shared MicrosoftGraphApiClient; the JSON bodies are built with Newtonsoft.Json.
    /// </summary>
    public class MicrosoftGraphApiClientAnalyzedEmails : MicrosoftGraphApiClient
    {
        /// <summary>
        /// Base URL only; GetAnalyzedEmails appends startTime, endTime and $filter as query
        /// parameters.
        /// </summary>
        private const string AnalyzedEmailsUrl = "https://graph.microsoft.com/v1.0/security/collaboration/analyzedEmails";

        // The endpoint takes no server-side $top, so a filter that matches a lot would page through the whole period.
        // This caps how many matches come back, and the page cap below is a hard stop on how long the paging may keep going.
        public const int MaxRecords = 2000;
        /// <summary>
        /// MapUrls and MapAttachments also use this value, so each record keeps at most 20 URLs and
        /// 20 attachments.
        /// </summary>
        private const int MaxPages = 20;

        // The two actions sent to the endpoint.
        public static readonly string[] AllowedActions = new[] { "softDelete", "moveToInbox" };
        /// <summary>
        /// Compared case-sensitively by Validate, so "High" or "LOW" is rejected.
        /// </summary>
        private static readonly string[] AllowedSeverities = new[] { "low", "medium", "high" };

        /// <summary>
        /// The credentials only go to the base constructor; this class keeps no fields of its own.
        /// </summary>
        public MicrosoftGraphApiClientAnalyzedEmails(string clientId, string clientSecret, string tenantId) :
            base(clientId, clientSecret, tenantId)
        {
        }

        /// <summary>
        /// Analyzed emails in a window that carry the given NetworkMessageId. The period bounds the query,
        /// the result is capped at MaxRecords.
        /// </summary>
        public AnalyzedEmailsResult GetAnalyzedEmails(string networkMessageId, DateTime startUtc, DateTime endUtc)
        {
            // Emails starts as whatever list AnalyzedEmailsResult creates; Available stays false
            // on every early return.
            var result = new AnalyzedEmailsResult();
            // Parsing and then re-formatting the GUID means only hex digits and hyphens reach the
            // quoted OData literal, so no input can close the quote and change the filter.
            if (!Guid.TryParse(networkMessageId, out var messageGuid))
            {
                result.Error = "The NetworkMessageId must be a GUID.";
                return result;
            }

            // The "D" format gives the hyphenated 36-character form, whatever form the caller
            // passed in (braces, upper case and so on).
            var filter = "networkMessageId eq '" + messageGuid.ToString("D", CultureInfo.InvariantCulture) + "'";
            // ToUniversalTime treats a DateTime of kind Local or Unspecified as local time, so
            // callers should pass values of kind Utc to get the window they mean.
            var url = AnalyzedEmailsUrl +
                "?startTime=" + Uri.EscapeDataString(startUtc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)) +
                "&endTime=" + Uri.EscapeDataString(endUtc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)) +
                "&$filter=" + Uri.EscapeDataString(filter);

            // The loop ends when no nextLink is left or after 20 pages. Reaching the page cap ends
            // quietly: Available is still set and the result carries no marker that more pages
            // were left.
            for (var pageIndex = 0; pageIndex < MaxPages && !String.IsNullOrEmpty(url); pageIndex++)
            {
                // The Location header is only needed for remediations, so it is discarded here.
                var (status, body, _) = Send(Method.GET, url, null);
                if (status != HttpStatusCode.OK)
                {
                    // 401 and 403 set PermissionMissing so a caller can tell a missing consent
                    // apart from other failures.
                    result.PermissionMissing = IsPermissionRefusal(status);
                    // Returning here drops any records gathered from earlier pages; only the error
                    // is reported.
                    result.Error = DescribeFailure("Reading analyzed emails", status, body, "SecurityAnalyzedMessage.Read.All");
                    return result;
                }

                // JObject.Load throws on a body that is empty or is not a JSON object, and that
                // exception leaves this method uncaught.
                var response = ParseJson(body);
                // A missing or non-array "value" is read as an empty page, so the loop goes on to
                // the nextLink.
                foreach (var token in response["value"] as JArray ?? new JArray())
                {
                    // Example: the first page brings 1500 records and the second 800; only 500 of
                    // the second are added, which makes 2000.
                    if (result.Emails.Count >= MaxRecords)
                    {
                        break;
                    }

                    // Array entries that are not objects (null, strings) are skipped rather than
                    // mapped.
                    if (token is JObject record)
                    {
                        result.Emails.Add(MapRecord(record));
                    }
                }

                // Once the cap is hit the URL is cleared, so no further page is fetched even if
                // Graph offers one.
                url = result.Emails.Count >= MaxRecords ? null : response["@odata.nextLink"]?.ToString();
            }

            // Set only when every fetched page answered 200, including a run that matched no
            // emails.
            result.Available = true;
            return result;
        }

        /// <summary>
        /// Deletes or moves back to the inbox the given (message, recipient) pairs at once. Graph answers 202 and
        /// starts an Action Center remediation; its state is read in the portal through the returned link.
        /// </summary>
        public EmailRemediationOutcome Remediate(EmailRemediationRequest request)
        {
            var outcome = new EmailRemediationOutcome();
            // Validate returns the first problem it finds; every later step relies on it, for
            // example Guid.Parse and Trim below cannot fail once it has passed.
            var error = Validate(request);
            if (error != null)
            {
                outcome.Error = error;
                return outcome;
            }

            // The display name is cut to 200 characters and the description to 1000; a null
            // description is sent as an empty string rather than omitted.
            var body = new JObject
            {
                ["displayName"] = Truncate(request.DisplayName, 200),
                ["description"] = Truncate(request.Description ?? String.Empty, 1000),
                ["severity"] = request.Severity,
                ["action"] = request.Action,
                ["remediateSendersCopy"] = request.RemediateSendersCopy,
                ["analyzedEmails"] = new JArray(request.Items.Select(i => (JToken)new JObject
                {
                    // The GUID is normalised to the hyphenated form, as in the read query.
                    ["networkMessageId"] = Guid.Parse(i.NetworkMessageId).ToString("D", CultureInfo.InvariantCulture),
                    ["recipientEmailAddress"] = i.RecipientEmailAddress.Trim()
                }))
            };

            // The body is serialised without indentation and sent as UTF-8 JSON by Send.
            var (status, responseBody, locationHeader) = Send(Method.POST,
                "https://graph.microsoft.com/v1.0/security/collaboration/analyzedEmails/remediate",
                body.ToString(Formatting.None));

            // The numeric status is recorded in both the success and the failure case.
            outcome.StatusCode = (int)status;
            // Only 202 counts as success; any other status, even 200, goes to the failure path.
            if (status == HttpStatusCode.Accepted)
            {
                outcome.Accepted = true;
                // The Location header of the 202 is the link to the remediation; it is null when
                // Graph sends no such header.
                outcome.ActionCenterLink = locationHeader;
                return outcome;
            }

            outcome.PermissionMissing = IsPermissionRefusal(status);
            // The ReadWrite permission name makes DescribeFailure choose the remediation wording
            // for 500 and 503.
            outcome.Error = DescribeFailure("Starting the remediation", status, responseBody, "SecurityAnalyzedMessage.ReadWrite.All");
            return outcome;
        }

        // ------------------------------------------------------------------
        // Validation
        // ------------------------------------------------------------------

        public static string Validate(EmailRemediationRequest request)
        {
            // Checks run in a fixed order and stop at the first failure, so the returned message
            // names one problem only.
            if (request == null)
            {
                return "No remediation request.";
            }
            // Array.IndexOf compares exactly, so a null or differently cased action is rejected.
            if (Array.IndexOf(AllowedActions, request.Action) < 0)
            {
                return "Only softDelete and moveToInbox are sent to Graph.";
            }
            if (Array.IndexOf(AllowedSeverities, request.Severity) < 0)
            {
                return "The severity must be low, medium or high.";
            }
            if (String.IsNullOrWhiteSpace(request.DisplayName))
            {
                return "The remediation needs a display name for the Action Center.";
            }
            if (request.Items == null || request.Items.Count == 0)
            {
                return "No (message, recipient) pairs to remediate.";
            }
            foreach (var item in request.Items)
            {
                // A null entry in Items is rejected here, before its fields are read.
                if (item == null || !Guid.TryParse(item.NetworkMessageId, out _))
                {
                    return "Every pair needs a NetworkMessageId that is a GUID.";
                }
                // IndexOf('@') < 1 rejects an address with no '@' or one that begins with it;
                // nothing after the '@' is checked.
                if (String.IsNullOrWhiteSpace(item.RecipientEmailAddress) || item.RecipientEmailAddress.IndexOf('@') < 1)
                {
                    return "Every pair needs the recipient's email address.";
                }
            }
            // Null means the request is valid; Remediate treats any non-null string as the error
            // to report.
            return null;
        }

        // ------------------------------------------------------------------
        // HTTP — every request goes out on its own thread, so the synchronous
        // wait on the task chain never competes for the caller's synchronization context.
        // ------------------------------------------------------------------

        protected virtual (HttpStatusCode Status, string Body, string LocationHeader) Send(Method method, string url, string jsonBody)
        {
            // Task.Run moves the whole exchange to a pool thread; GetResult then blocks the caller
            // and rethrows the first exception itself instead of an AggregateException.
            return Task.Run(async () =>
            {
                // One request, straight through the Kiota request adapter.
                // The native response handler hands back the HttpResponseMessage underneath, so the status, the body and
                // the Location header can be read from it.
                var requestInformation = new RequestInformation
                {
                    HttpMethod = method,
                    URI = new Uri(url)
                };
                // Accept asks Graph for JSON, which ParseJson and DescribeFailure expect.
                requestInformation.Headers.Add("Accept", "application/json");

                // GET calls pass null and send no body; POST calls send the JSON text.
                if (jsonBody != null)
                {
                    requestInformation.SetStreamContent(new MemoryStream(Encoding.UTF8.GetBytes(jsonBody)), "application/json");
                }

                // The native handler receives the raw HttpResponseMessage, so callers get the
                // status code and can handle 202, 401 or 409 themselves.
                var nativeResponseHandler = new NativeResponseHandler();
                requestInformation.AddRequestOptions(new IRequestOption[] { new ResponseHandlerOption { ResponseHandler = nativeResponseHandler } });

                // The adapter adds authentication from the base client; the response itself comes
                // back through the handler, not through this call.
                await Client.RequestAdapter.SendNoContentAsync(requestInformation).ConfigureAwait(false);

                // No response message is treated as a hard failure, which surfaces as an exception
                // from Send.
                if (nativeResponseHandler.Value is not HttpResponseMessage response)
                {
                    throw new InvalidOperationException("Microsoft Graph returned no response.");
                }

                // The response is disposed once the body and header have been copied into plain
                // strings.
                using (response)
                {
                    // Missing content gives an empty body, which DescribeFailure tolerates and
                    // ParseJson does not.
                    var body = response.Content != null ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : String.Empty;
                    // OriginalString keeps the Location value as Graph sent it; it is null when
                    // the header is absent.
                    return (response.StatusCode, body, response.Headers.Location?.OriginalString);
                }
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// 401 and 403 both count as a permission problem; every other status does not.
        /// </summary>
        private static bool IsPermissionRefusal(HttpStatusCode status)
        {
            return status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden;
        }

        /// <summary>
        /// Turns a Graph refusal into an operator-readable sentence. A missing application permission is named as
        /// such — the tenant grant is a separate consent step the service can not do on its own.
        /// </summary>
        private static string DescribeFailure(string what, HttpStatusCode status, string body, string permission)
        {
            // The code and message stay null unless the body has Graph's {"error":{...}} shape.
            string code = null;
            string message = null;
            try
            {
                // A null or non-JSON body makes JObject.Parse throw; the catch below absorbs that.
                var error = JObject.Parse(body)["error"];
                code = error?["code"]?.ToString();
                message = error?["message"]?.ToString();
            }
            catch (Exception)
            {
                // Not a Graph error body — the status code alone still drives the sentence.
            }

            // The order of checks matters: a permission refusal is reported first, then 429, 409,
            // 500/503, and anything else falls through to the generic sentence.
            if (IsPermissionRefusal(status))
            {
                return what + " was refused by Microsoft Graph (" + (int)status + "). The tenant application needs the application permission " +
                    permission + ", granted with admin consent in the customer's tenant (and the tenant needs Defender for Office 365). " +
                    (code == null ? String.Empty : "Graph said: " + code + ".");
            }

            // 429 has no named member in older HttpStatusCode enums, so it is compared as a cast
            // number.
            if (status == (HttpStatusCode)429)
            {
                return what + " was throttled by Microsoft Graph (429). Try again later.";
            }

            if (status == HttpStatusCode.Conflict)
            {
                // The 409 sentence is the same for reads and remediations and ignores the body.
                return DescribeConflict(what);
            }

            // A 500/503 carries little detail behind it, so the sentence names the likely causes.
            if (status == HttpStatusCode.InternalServerError || status == HttpStatusCode.ServiceUnavailable)
            {
                // The remediation flag comes from the permission name:
                // "SecurityAnalyzedMessage.ReadWrite.All" gives true,
                // "SecurityAnalyzedMessage.Read.All" gives false.
                return DescribeInternalFailure(what, status, code, message, permission.EndsWith("ReadWrite.All", StringComparison.Ordinal));
            }

            // Null parts join as empty text and TrimEnd removes the trailing spaces; for example a
            // 400 with code "BadRequest" and no message gives "Reading analyzed emails failed:
            // Microsoft Graph answered 400 BadRequest".
            return (what + " failed: Microsoft Graph answered " + (int)status + " " + code + " " + Truncate(message, 300)).TrimEnd();
        }

        /// <summary>
        /// A 409 on a remediation means the message is already in the requested place, or another remediation
        /// for it is still running. Nothing was changed in either case.
        /// </summary>
        internal static string DescribeConflict(string what)
        {
            // Built from the action name alone, so it can be used without a Graph body.
            return what + " failed: Microsoft refused it as a conflict (409): the message is already in the requested place, or another remediation " +
                "for it is still running; nothing was changed.";
        }

        /// <summary>
        /// The remediation flag picks between the two closing sentences; the status and an optional
        /// code go in parentheses.
        /// </summary>
        internal static string DescribeInternalFailure(string what, HttpStatusCode status, string code, string message, bool remediation)
        {
            // Example: 503 with no code and message "x" gives "... failed internally (503) and
            // gave no detail. Graph said: x. Nothing was changed. ...".
            var text = what + " failed: Microsoft Graph failed internally (" + (int)status +
                (String.IsNullOrWhiteSpace(code) ? String.Empty : " " + code) + ") and gave no detail. ";
            // A blank message adds nothing; a long one is cut to 300 characters.
            if (!String.IsNullOrWhiteSpace(message))
            {
                text += "Graph said: " + Truncate(message, 300) + ". ";
            }
            text += remediation
                ? "Nothing was changed. Check that the tenant has Microsoft Defender for Office 365 (the remediation needs it), and that the message is not already deleted or moved " +
                  "(a copy that is already in Deleted Items or was removed before can not be removed again); then retry later."
                : "Nothing was changed. Check that the tenant has Microsoft Defender for Office 365 (analyzed emails need it), then retry later.";
            return text;
        }

        // ------------------------------------------------------------------
        // Mapping — all Graph reads go through tokens: a field the endpoint
        // does not return for a record must never fail the whole call.
        // ------------------------------------------------------------------

        private static AnalyzedEmailRecord MapRecord(JObject r)
        {
            // Each nested object may be absent; a null here makes every Text, Date and Int read
            // from it return null.
            var senderDetail = r["senderDetail"] as JObject;
            var originalDelivery = r["originalDelivery"] as JObject;
            var latestDelivery = r["latestDelivery"] as JObject;

            // The totals count every object entry in the array, even those beyond the 20 that are
            // kept, so a caller can show "20 of 35".
            var urls = MapUrls(r["urls"] as JArray, out var urlCount);
            var attachments = MapAttachments(r["attachments"] as JArray, out var attachmentCount);

            return new AnalyzedEmailRecord
            {
                Id = Text(r, "id"),
                NetworkMessageId = Text(r, "networkMessageId"),
                InternetMessageId = Text(r, "internetMessageId"),
                RecipientEmailAddress = Text(r, "recipientEmailAddress"),
                Subject = Truncate(Text(r, "subject"), 500),
                LoggedDateTimeUtc = Date(r, "loggedDateTime"),

                SenderMailFromAddress = Text(senderDetail, "mailFromAddress"),
                SenderFromAddress = Text(senderDetail, "fromAddress"),
                SenderIpv4 = Text(senderDetail, "ipv4"),
                SenderDomain = Text(senderDetail, "domainName"),

                Directionality = Text(r, "directionality"),
                OriginalDeliveryAction = Text(originalDelivery, "action"),
                OriginalDeliveryLocation = Text(originalDelivery, "location"),
                LatestDeliveryAction = Text(latestDelivery, "action"),
                LatestDeliveryLocation = Text(latestDelivery, "location"),
                OriginalThreats = Text(originalDelivery, "originalThreats") ?? Text(latestDelivery, "originalThreats"),
                LatestThreats = Text(latestDelivery, "latestThreats") ?? Text(originalDelivery, "latestThreats"),

                ThreatTypes = Strings(r, "threatTypes"),
                DetectionMethods = Strings(r, "detectionMethods"),

                SenderDisplayName = Truncate(Text(senderDetail, "displayName"), 200),
                SenderMailFromDomain = Text(senderDetail, "mailFromDomainName"),
                SenderDomainCreatedUtc = Date(senderDetail, "domainCreationDateTime"),
                SenderDomainOwner = Truncate(Text(senderDetail, "domainOwner"), 200),
                SenderLocation = Truncate(Text(senderDetail, "location"), 100),
                ReturnPath = Truncate(Text(r, "returnPath"), 320),
                ClientType = Truncate(Text(r, "clientType"), 100),
                SizeInBytes = Int(r, "sizeInBytes"),
                Language = Truncate(Text(r, "language"), 50),
                EmailClusterId = Truncate(Text(r, "emailClusterId"), 100),
                ForwardingDetail = Truncate(Text(r, "forwardingDetail"), 300),
                DistributionList = Truncate(Text(r, "distributionList"), 300),
                InboundConnector = Truncate(Text(r, "inboundConnectorFormattedName"), 200),
                OverrideSources = Strings(r, "overrideSources"),
                PrimaryOverrideSource = Text(r, "primaryOverrideSource"),
                Policy = Text(r, "policy"),
                PolicyAction = Text(r, "policyAction"),
                PolicyType = Text(r, "policyType"),
                PhishConfidenceLevel = Text(r, "phishConfidenceLevel"),
                SpamConfidenceLevel = Text(r, "spamConfidenceLevel"),
                BulkComplaintLevel = Text(r, "bulkComplaintLevel"),
                AlertIds = Strings(r, "alertIds"),
                Authentication = MapAuthentication(r["authenticationDetails"] as JObject),
                Urls = urls,
                UrlCount = urlCount,
                Attachments = attachments,
                AttachmentCount = attachmentCount,
                ThreatDetections = (r["threatDetectionDetails"] as JArray ?? new JArray()).OfType<JObject>().Take(10).Select(d => new AnalyzedEmailThreatDetection
                {
                    Threats = Truncate(Text(d, "threats"), 300),
                    ConfidenceLevel = Truncate(Text(d, "confidenceLevel"), 100),
                    PriorityAccountProtection = Truncate(Text(d, "priorityAccountProtection"), 100)
                }).ToList(),
                ExchangeTransportRules = (r["exchangeTransportRules"] as JArray ?? new JArray()).OfType<JObject>()
                    .Select(t => Truncate(Text(t, "name"), 200)).Where(n => !String.IsNullOrEmpty(n)).Take(10).ToList(),
                TimelineEvents = (r["timelineEvents"] as JArray ?? new JArray()).OfType<JObject>().Take(50).Select(e => new AnalyzedEmailTimelineEvent
                {
                    EventDateTimeUtc = Date(e, "eventDateTime"),
                    EventType = Text(e, "eventType"),
                    EventSource = Text(e, "eventSource"),
                    EventResult = Truncate(Text(e, "eventResult"), 300),
                    EventDetails = Truncate(Text(e, "eventDetails"), 300)
                }).ToList()
            };
        }

        /// <summary>
        /// A missing authenticationDetails gives a null Authentication rather than an object with
        /// all fields null.
        /// </summary>
        private static AnalyzedEmailAuthentication MapAuthentication(JObject details)
        {
            if (details == null)
            {
                return null;
            }
            return new AnalyzedEmailAuthentication
            {
                Spf = Truncate(Text(details, "senderPolicyFramework"), 50),
                Dkim = Truncate(Text(details, "dkim"), 50),
                Dmarc = Truncate(Text(details, "dmarc"), 50),
                CompositeAuthentication = Truncate(Text(details, "compositeAuthentication"), 50)
            };
        }

        /// <summary>
        /// Entries that are not JSON objects are neither counted nor mapped.
        /// </summary>
        private static List<AnalyzedEmailUrlInfo> MapUrls(JArray urls, out int total)
        {
            var all = (urls ?? new JArray()).OfType<JObject>().ToList();
            total = all.Count;
            // Take uses MaxPages, so a record keeps at most its first 20 URLs in array order.
            return all.Take(MaxPages).Select(u => new AnalyzedEmailUrlInfo
            {
                Url = Truncate(Text(u, "url"), 500),
                ThreatType = Truncate(Text(u, "threatType"), 50),
                DetectionMethod = Truncate(Text(u, "detectionMethod"), 100),
                ClickCount = Int(u, "clickCount")
            }).ToList();
        }

        /// <summary>
        /// Same shape as MapUrls: the total counts every object entry and the list keeps the first
        /// 20.
        /// </summary>
        private static List<AnalyzedEmailAttachmentInfo> MapAttachments(JArray attachments, out int total)
        {
            var all = (attachments ?? new JArray()).OfType<JObject>().ToList();
            total = all.Count;
            // Each text field is cut to its own length; Sha256 is cut at 64, the length of a hex
            // SHA-256 digest.
            return all.Take(MaxPages).Select(a => new AnalyzedEmailAttachmentInfo
            {
                FileName = Truncate(Text(a, "fileName"), 260),
                FileType = Truncate(Text(a, "fileType"), 100),
                FileExtension = Truncate(Text(a, "fileExtension"), 20),
                FileSize = Int(a, "fileSize"),
                ThreatType = Truncate(Text(a, "threatType"), 50),
                MalwareFamily = Truncate(Text(a, "malwareFamily"), 200),
                Sha256 = Truncate(Text(a, "sha256"), 64)
            }).ToList();
        }

        /// <summary>
        /// Returns null for a missing field, a JSON null, a fraction such as 12.5, or a number
        /// outside the Int32 range.
        /// </summary>
        private static int? Int(JObject o, string name)
        {
            var token = o?[name];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return Int32.TryParse(token.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : (int?)null;
        }

        /// <summary>
        /// A string token gives its raw value; an object or array token gives its JSON text, not
        /// null.
        /// </summary>
        private static string Text(JObject o, string name)
        {
            var token = o?[name];
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        /// <summary>
        /// Parses a JSON body with DateParseHandling disabled, so every date stays the ISO 'Z' text Graph sent.
        /// </summary>
        internal static JObject ParseJson(string body)
        {
            // Without DateParseHandling.None, Json.NET would turn ISO strings into DateTime values
            // and lose the text form that Text and Date read.
            using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        /// <summary>
        /// Missing fields and JSON nulls give null, and so does text that does not parse as a date.
        /// </summary>
        private static DateTime? Date(JObject o, string name)
        {
            var token = o?[name];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            // A parsed date is brought to UTC; one without a kind is taken as UTC. Text is parsed with the
            // invariant culture and read as UTC.
            if (token.Type == JTokenType.Date && token is JValue value)
            {
                // A DateTimeOffset is converted by its offset, so a value at 10:00:00+02:00
                // becomes 08:00 UTC.
                if (value.Value is DateTimeOffset offset)
                {
                    return offset.UtcDateTime;
                }
                if (value.Value is DateTime parsed)
                {
                    // An Unspecified kind is relabelled as UTC without shifting; a Local value is
                    // converted.
                    return parsed.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(parsed, DateTimeKind.Utc) : parsed.ToUniversalTime();
                }
            }
            // AssumeUniversal reads text without an offset as UTC, and AdjustToUniversal returns
            // kind Utc; text with "+02:00" is shifted by two hours.
            return DateTime.TryParse(token.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var date) ? date : (DateTime?)null;
        }

        /// <summary>
        /// Blank entries are dropped before the cap, so up to 50 non-empty strings are kept; a
        /// missing field gives an empty list, never null.
        /// </summary>
        private static List<string> Strings(JObject o, string name)
        {
            return (o?[name] as JArray ?? new JArray()).Select(t => t.ToString()).Where(s => !String.IsNullOrEmpty(s)).Take(50).ToList();
        }

        /// <summary>
        /// Null and empty values are returned unchanged; the cut counts UTF-16 code units, so a
        /// surrogate pair at the boundary can be split.
        /// </summary>
        private static string Truncate(string value, int max)
        {
            return String.IsNullOrEmpty(value) || value.Length <= max ? value : value.Substring(0, max);
        }
    }
}
