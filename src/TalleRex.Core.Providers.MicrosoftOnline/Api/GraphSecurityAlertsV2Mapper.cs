/*
 * Converts Microsoft Graph security alerts from the v2 shape into the legacy alert shape, and
 * translates provider names and statuses between the two vocabularies. ToServiceSource and
 * ToV2Status turn legacy inputs into v2 values, and BuildFilter combines those values into an
 * OData $filter expression for querying v2 alerts. ToLegacyPage then maps each returned item
 * through ToLegacyItem, which relies on ToLegacyStatus and ToUserStates. Error details travel with
 * every mapped page and item through CopyError, so a failed response stays recognisable after
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public static class GraphSecurityAlertsV2Mapper
    {
        public const string ServiceSourceDefenderForOffice365 = "microsoftDefenderForOffice365";
        public const string ServiceSourceDefenderForCloudApps = "microsoftDefenderForCloudApps";
        private const string UserEvidenceType = "#microsoft.graph.security.userEvidence";

        /// <summary>
        /// Lookup is case-insensitive, so "cloud app security" and "Cloud App Security" both
        /// resolve to the Cloud Apps service source.
        /// </summary>
        private static readonly Dictionary<string, string> LegacyProviderToServiceSource = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Office 365 Security and Compliance", ServiceSourceDefenderForOffice365 },
            { "Microsoft Defender for Office 365", ServiceSourceDefenderForOffice365 },
            { "Cloud App Security", ServiceSourceDefenderForCloudApps },
            { "Microsoft Cloud App Security", ServiceSourceDefenderForCloudApps },
            { "Microsoft Defender for Cloud Apps", ServiceSourceDefenderForCloudApps },
            { "Microsoft Defender ATP", "microsoftDefenderForEndpoint" },
            { "Microsoft Defender for Endpoint", "microsoftDefenderForEndpoint" },
            { "Azure Active Directory Identity Protection", "azureAdIdentityProtection" },
            { "Azure Advanced Threat Protection", "microsoftDefenderForIdentity" },
            { "Microsoft Defender for Identity", "microsoftDefenderForIdentity" }
        };

        public static string ToServiceSource(string vendorProviderOrServiceSource)
        {
            // Blank input yields null, which BuildFilter treats as "no service source clause".
            if (string.IsNullOrWhiteSpace(vendorProviderOrServiceSource)) return null;

            var value = vendorProviderOrServiceSource.Trim();
            // Unknown names pass through trimmed, so a value that is already a v2 service source,
            // such as "microsoftDefenderForOffice365", comes back unchanged.
            return LegacyProviderToServiceSource.TryGetValue(value, out var serviceSource)
                ? serviceSource
                : value;
        }

        public static string ToV2Status(string legacyStatus)
        {
            if (string.IsNullOrWhiteSpace(legacyStatus)) return null;

            // Matching ignores case and surrounding spaces: " NewAlert " becomes "new", and
            // "Dismissed" becomes "resolved".
            switch (legacyStatus.Trim().ToLowerInvariant())
            {
                case "new":
                case "newalert":
                    return "new";
                case "inprogress":
                    return "inProgress";
                case "resolved":
                case "dismissed":
                    return "resolved";
                case "unknown":
                    // A null status drops the status clause from BuildFilter, so "unknown" means
                    // no status filtering.
                    return null;
                default:
                    // Unrecognised statuses keep their original casing, only trimmed.
                    return legacyStatus.Trim();
            }
        }

        public static string ToLegacyStatus(string v2Status)
        {
            // Unlike ToV2Status, blank input is returned as given rather than turned into null.
            if (string.IsNullOrWhiteSpace(v2Status)) return v2Status;

            // Only "new" is renamed, to "newAlert"; "inProgress" and "resolved" pass through
            // trimmed.
            return string.Equals(v2Status.Trim(), "new", StringComparison.OrdinalIgnoreCase)
                ? "newAlert"
                : v2Status.Trim();
        }

        /// <summary>
        /// Blank arguments add no clause, and the rest are joined with " and ". All three blank
        /// gives an empty string. Only serviceSource "o'x" gives "(serviceSource eq 'o''x')".
        /// </summary>
        public static string BuildFilter(string createdSinceUtc, string serviceSource, string v2Status)
        {
            List<string> clauses = new List<string>();

            if (!string.IsNullOrWhiteSpace(createdSinceUtc))
                clauses.Add($"(createdDateTime ge {createdSinceUtc})");

            if (!string.IsNullOrWhiteSpace(serviceSource))
                clauses.Add($"(serviceSource eq '{serviceSource.Replace("'", "''")}')");

            if (!string.IsNullOrWhiteSpace(v2Status))
                clauses.Add($"(status eq '{v2Status.Replace("'", "''")}')");

            return string.Join(" and ", clauses);
        }

        public static GraphSecurityAlerts ToLegacyPage(GraphSecurityAlertsV2 page)
        {
            if (page == null) return null;

            var legacy = new GraphSecurityAlerts
            {
                OdataContext = page.OdataContext,
                NextLink = page.NextLink,
                Items = page.Items?.Select(ToLegacyItem).ToArray() ?? Array.Empty<GraphSecurityAlertsItem>()
            };

            CopyError(page, legacy);
            return legacy;
        }

        public static GraphSecurityAlertsItem ToLegacyItem(GraphSecurityAlertV2Item alert)
        {
            if (alert == null) return null;

            var legacy = new GraphSecurityAlertsItem
            {
                Id = alert.Id,
                AzureTenantId = alert.TenantId,
                Tags = alert.SystemTags,
                ActivityGroupName = alert.ActorDisplayName,
                AssignedTo = alert.AssignedTo,
                Category = !string.IsNullOrWhiteSpace(alert.Category) ? alert.Category : alert.Categories?.FirstOrDefault(),
                ClosedDateTime = alert.ResolvedDateTime,
                Comments = (alert.Comments ?? Array.Empty<GraphSecurityAlertV2Comment>()).Where(c => !string.IsNullOrWhiteSpace(c?.Comment)).Select(c => c.Comment).ToArray(),
                CreatedDateTime = alert.CreatedDateTime,
                Description = alert.Description,
                EventDateTime = alert.FirstActivityDateTime,
                LastModifiedDateTime = alert.LastUpdateDateTime,
                Severity = alert.Severity,
                SourceMaterials = new[] { alert.AlertWebUrl, alert.IncidentWebUrl }.Where(u => !string.IsNullOrWhiteSpace(u)).ToArray(),
                Status = ToLegacyStatus(alert.Status),
                Title = alert.Title,
                VendorInformation = new GraphSecurityAlertsItemVendorInformation
                {
                    Provider = string.IsNullOrWhiteSpace(alert.ProductName) ? alert.ServiceSource : alert.ProductName,
                    ProviderVersion = alert.ServiceSource,
                    SubProvider = alert.DetectionSource,
                    Vendor = "Microsoft"
                },
                UserStates = ToUserStates(alert.Evidence),
                IncidentId = alert.IncidentId,
                AlertWebUrl = alert.AlertWebUrl,
                IncidentWebUrl = alert.IncidentWebUrl,
                ServiceSource = alert.ServiceSource,
                Classification = alert.Classification,
                Determination = alert.Determination
            };

            CopyError(alert, legacy);
            return legacy;
        }

        private static GraphSecurityAlertsItemUserState[] ToUserStates(GraphSecurityAlertV2Evidence[] evidence)
        {
            // Null or empty evidence yields null rather than an empty array.
            if (evidence == null || evidence.Length == 0) return null;

            var users = evidence
                .Where(e => e?.UserAccount != null && string.Equals(e.OdataType, UserEvidenceType, StringComparison.OrdinalIgnoreCase))
                .Select(e => e.UserAccount)
                .OrderBy(u => string.IsNullOrWhiteSpace(u.UserPrincipalName) ? 1 : 0)
                .Select(u => new GraphSecurityAlertsItemUserState
                {
                    AadUserId = u.AzureAdUserId,
                    AccountName = u.AccountName,
                    DomainName = u.DomainName,
                    OnPremisesSecurityIdentifier = u.UserSid,
                    UserPrincipalName = u.UserPrincipalName
                })
                .ToArray();

            // Evidence with no usable user accounts also yields null, matching the empty-input
            // case.
            return users.Length > 0 ? users : null;
        }

        /// <summary>
        /// Copies the five error fields from the v2 object onto the legacy object.
        /// </summary>
        private static void CopyError(RestApiErrorModel from, RestApiErrorModel to)
        {
            to.HasErrors = from.HasErrors;
            to.Url = from.Url;
            to.ErrorStatusCode = from.ErrorStatusCode;
            to.ErrorResponseContent = from.ErrorResponseContent;
            to.ErrorHeaders = from.ErrorHeaders;
        }
    }
}
