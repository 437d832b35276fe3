/*
 * Reports a message in a tenant mailbox to Microsoft as notJunk, spam or phishing through
 * Microsoft Graph. Validate checks the mailbox, category and Internet Message-ID locally. Submit
 * then resolves the mailbox to exactly one Graph user id and finds the message by
 * internetMessageId on the v1.0 endpoint. Finally it posts an emailUrlThreatSubmission on the beta
 * endpoint that points at that message. All HTTP goes through IGraphJsonTransport, and any
 * HttpRequestException is caught and turned into an EmailThreatSubmissionOutcome. The stage
 * variable records which step was running, so Describe can name that step and the permission it
 * needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Client Email Threat Submission: find the message in the named mailbox by its Internet Message-ID and
    /// report it to Microsoft through Graph.
    /// </summary>
    public sealed class EmailThreatSubmissionFlow
    {
        /// <summary>
        /// Category is matched exactly and case-sensitively against these strings, and the matching
        /// value is sent unchanged to Graph.
        /// </summary>
        public static readonly string[] Categories = { "notJunk", "spam", "phishing" };

        private static readonly Regex MailboxPattern = new Regex(
            @"^[A-Za-z0-9._%+\-']{1,64}@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Requires angle brackets around 1 to 300 printable ASCII characters other than space,
        /// '&lt;' and '&gt;'.
        /// </summary>
        private static readonly Regex MessageIdPattern = new Regex(
            @"^<[\x21-\x3B\x3D\x3F-\x7E]{1,300}>$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Ids from Graph must match this before they are put into request URLs: 16 to 1024
        /// letters, digits, '_', '-' or '='.
        /// </summary>
        private static readonly Regex GraphIdPattern = new Regex(@"^[A-Za-z0-9_\-=]{16,1024}$", RegexOptions.CultureInvariant);

        /// <summary>
        /// All Graph reads and writes go through this transport; the flow itself opens no
        /// connections.
        /// </summary>
        private readonly IGraphJsonTransport _transport;
        private readonly string _graphUrl;
        private readonly string _graphBetaUrl;

        /// <summary>
        /// Both URLs are used as prefixes with paths such as "/users" appended, so they are
        /// expected without a trailing slash.
        /// </summary>
        public EmailThreatSubmissionFlow(IGraphJsonTransport transport, string graphUrl, string graphBetaUrl)
        {
            _transport = transport;
            _graphUrl = graphUrl;
            _graphBetaUrl = graphBetaUrl;
        }

        /// <summary>Checks the request without any network call; returns the error, or null with the normalised Internet Message-ID.</summary>
        public static string Validate(EmailThreatSubmissionRequest request, out string messageId)
        {
            // Set to null first, so every error return leaves messageId null.
            messageId = null;
            if (request == null) return "No submission request.";
            var mailbox = request.Mailbox?.Trim();
            // Checks run in order mailbox, category, Message-ID, and only the first failure is
            // reported; 254 is the maximum mailbox length accepted.
            if (string.IsNullOrEmpty(mailbox) || mailbox.Length > 254 || !MailboxPattern.IsMatch(mailbox)) return "The mailbox must be an email address.";
            if (Array.IndexOf(Categories, request.Category) < 0) return "The category must be notJunk, spam or phishing.";
            messageId = NormalizeMessageId(request.InternetMessageId);
            return messageId != null ? null : "The Internet Message-ID must be the Message-ID header value (printable characters, no spaces).";
        }

        /// <summary>
        /// Returns the Message-ID as matched against the mailbox, <c>&lt;…&gt;</c> added when left out,
        /// or null when it is malformed.
        /// </summary>
        public static string NormalizeMessageId(string raw)
        {
            // Examples: "abc@x" becomes "<abc@x>", "<abc@x" becomes "<abc@x>", while "a b@x" and
            // whitespace-only input give null.
            var value = raw?.Trim();
            if (string.IsNullOrEmpty(value)) return null;
            if (!value.StartsWith("<", StringComparison.Ordinal)) value = "<" + value;
            if (!value.EndsWith(">", StringComparison.Ordinal)) value += ">";
            return MessageIdPattern.IsMatch(value) ? value : null;
        }

        public EmailThreatSubmissionOutcome Submit(EmailThreatSubmissionRequest request)
        {
            var outcome = new EmailThreatSubmissionOutcome();
            // Submit validates again itself, so callers do not need to call Validate first.
            var error = Validate(request, out var messageId);
            if (error != null) { outcome.Error = error; return outcome; }
            var mailbox = request.Mailbox.Trim();
            // Updated before each network step so that a caught exception is described with the
            // step that failed.
            var stage = "Reading the mailbox";
            try
            {
                var users = FindUsers(mailbox);
                // No user gives a 404 outcome. More than one user is refused, so nothing is
                // reported for an address that matches two users.
                if (users.Count == 0) { outcome.StatusCode = (int)HttpStatusCode.NotFound; outcome.Error = "Microsoft Graph knows no mailbox " + mailbox + " in this tenant."; return outcome; }
                if (users.Count > 1) { outcome.Error = "Microsoft Graph found more than one user with the address " + mailbox + ", so the mailbox is ambiguous and nothing was reported."; return outcome; }
                var userId = users[0]["id"]?.ToString();
                if (userId == null || !GraphIdPattern.IsMatch(userId)) { outcome.Error = "Microsoft Graph returned an unexpected user id for " + mailbox + "."; return outcome; }
                stage = "Finding the message";
                // Single quotes are doubled as OData string literals require, and the whole filter
                // is URL-encoded afterwards.
                var filter = "internetMessageId eq '" + messageId.Replace("'", "''") + "'";
                // A missing or non-array "value" counts as no matches. Because of $top=10,
                // MatchingMessages is at most 10.
                var matches = ((_transport.Get(_graphUrl + "/users/" + userId + "/messages?$filter=" + Uri.EscapeDataString(filter) + "&$select=id,subject,receivedDateTime,from&$top=10")?["value"] as JArray ?? new JArray()))
                    .OfType<JObject>().ToList();
                outcome.MatchingMessages = matches.Count;
                if (matches.Count == 0) { outcome.StatusCode = (int)HttpStatusCode.NotFound; outcome.Error = "The mailbox " + mailbox + " holds no message with the Message-ID " + messageId + ": it may have been deleted or purged, it is in quarantine (not in the mailbox), or the Message-ID is wrong."; return outcome; }
                // The most recently received copy is chosen; copies with a missing or unreadable
                // date sort last as DateTime.MinValue.
                var message = matches.OrderByDescending(m => Date(m, "receivedDateTime") ?? DateTime.MinValue).First();
                var messageGraphId = message["id"]?.ToString();
                if (messageGraphId == null || !GraphIdPattern.IsMatch(messageGraphId)) { outcome.Error = "Microsoft Graph returned an unexpected message id."; return outcome; }
                outcome.MessageFound = true;
                outcome.Subject = Truncate(message["subject"]?.ToString(), 500);
                outcome.Sender = Dig(message, "from", "emailAddress", "address");
                outcome.ReceivedUtc = Date(message, "receivedDateTime");
                stage = "Reporting the message to Microsoft";
                var body = new JObject
                {
                    ["@odata.type"] = "#microsoft.graph.security.emailUrlThreatSubmission",
                    ["category"] = request.Category,
                    ["recipientEmailAddress"] = mailbox,
                    ["messageUrl"] = _graphBetaUrl + "/users/" + userId + "/messages/" + messageGraphId
                };
                var created = _transport.Post(_graphBetaUrl + "/security/threatSubmission/emailThreats", body);
                // Post returning without an exception is taken as 201 Created; the response body
                // is read only for the fields below.
                outcome.StatusCode = (int)HttpStatusCode.Created;
                outcome.SubmissionId = Dig(created, "id");
                outcome.Status = Dig(created, "status");
                outcome.ResultCategory = Dig(created, "result", "category");
                outcome.ResultDetail = Dig(created, "result", "detail");
                // Counts as submitted only when Graph returned a non-empty submission id, whatever
                // status the response carried.
                outcome.Submitted = !string.IsNullOrEmpty(outcome.SubmissionId);
                if (!outcome.Submitted) outcome.Error = "Microsoft Graph accepted the request but returned no submission id.";
                return outcome;
            }
            catch (HttpRequestException e)
            {
                // An exception with no status code gives StatusCode 0 and the generic wording in
                // Describe.
                var status = e.StatusCode;
                outcome.StatusCode = status.HasValue ? (int)status.Value : 0;
                outcome.PermissionMissing = status == HttpStatusCode.Forbidden || status == HttpStatusCode.Unauthorized;
                // Uses HttpRequestExceptionExt.ShortMessage when the exception is that type and
                // the value is not null, otherwise the plain exception message.
                outcome.Error = Describe(stage, status, (e as HttpRequestExceptionExt)?.ShortMessage ?? e.Message);
                return outcome;
            }
        }

        // Filters users by mail, then by the proxy addresses the mailbox answers on.
        private List<JObject> FindUsers(string mailbox)
        {
            // Tries the primary mail address, then the lowercase and uppercase SMTP proxy address
            // forms, returning the first filter that finds anyone. $top=2 is enough to detect an
            // ambiguous address.
            var escaped = mailbox.Replace("'", "''");
            var filters = new[] { "mail eq '" + escaped + "'", "proxyAddresses/any(p:p eq 'smtp:" + escaped + "')",
                "proxyAddresses/any(p:p eq 'SMTP:" + escaped + "')" };
            foreach (var filter in filters)
            {
                var found = (_transport.Get(_graphUrl + "/users?$filter=" + Uri.EscapeDataString(filter) + "&$select=id&$top=2")?["value"] as JArray
                    ?? new JArray()).OfType<JObject>().ToList();
                if (found.Count > 0) return found;
            }
            return new List<JObject>();
        }

        /// <summary>
        /// For 401 or 403 the message names the permission the failed stage needs; 429 and 404 get
        /// fixed wording. Any other status gives, e.g., "Finding the message failed: Microsoft
        /// Graph answered 500." TrimEnd drops the trailing space left when detail is empty.
        /// </summary>
        private static string Describe(string stage, HttpStatusCode? status, string detail)
        {
            if (status == HttpStatusCode.Forbidden || status == HttpStatusCode.Unauthorized)
            {
                var permission = stage == "Reporting the message to Microsoft" ? "ThreatSubmission.ReadWrite.All" : "Mail.Read (or Mail.ReadBasic.All) and User.Read.All";
                return $"{stage} was refused by Microsoft Graph ({(int)status.Value}). The tenant application needs the application permission {permission}, "
                    + "granted with admin consent in the customer's tenant (and the tenant needs Defender for Office 365 for submissions). "
                    + Truncate(detail, 300);
            }
            if (status == HttpStatusCode.TooManyRequests) return stage + " was throttled by Microsoft Graph (429). Try again later.";
            if (status == HttpStatusCode.NotFound) return stage + " failed: Microsoft Graph could not find it (404). " + Truncate(detail, 300);
            var what = status.HasValue ? ((int)status.Value).ToString(CultureInfo.InvariantCulture) : "an error";
            return ($"{stage} failed: Microsoft Graph answered {what}. {Truncate(detail, 300)}").TrimEnd();
        }

        /// <summary>Null-safe walk into a Graph object.</summary>
        internal static string Dig(JToken token, params string[] path)
        {
            // Returns null as soon as a step is not an object. Example: Dig(created, "result",
            // "category") on {"result": null} gives null.
            foreach (var name in path)
            {
                if (!(token is JObject obj)) return null;
                token = obj[name];
            }
            // Only scalar values are returned as text; null, objects and arrays give null.
            return token == null || token.Type == JTokenType.Null || token is JObject || token is JArray
                ? null
                : token.ToString();
        }

        /// <summary>
        /// A date token that Json.NET has already parsed is converted to UTC, and an unspecified
        /// kind is taken as UTC. Other values are parsed as invariant text assumed to be UTC, and
        /// unparseable text gives null.
        /// </summary>
        private static DateTime? Date(JObject o, string name)
        {
            var token = o?[name];
            if (token == null || token.Type == JTokenType.Null) return null;
            if (token.Type == JTokenType.Date && token is JValue dv)
            {
                if (dv.Value is DateTimeOffset dto) return dto.UtcDateTime;
                if (dv.Value is DateTime dt) return dt.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dt, DateTimeKind.Utc) : dt.ToUniversalTime();
            }
            return DateTime.TryParse(token.ToString(), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed) ? parsed : (DateTime?)null;
        }

        /// <summary>
        /// Null or empty input is returned unchanged; longer strings keep only their first max
        /// characters.
        /// </summary>
        private static string Truncate(string value, int max) =>
            string.IsNullOrEmpty(value) || value.Length <= max ? value : value.Substring(0, max);
    }
}
