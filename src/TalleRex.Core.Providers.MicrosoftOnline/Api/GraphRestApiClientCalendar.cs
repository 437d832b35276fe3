using TalleRex.Providers.Base.ExchangeOnlineServices;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// REST API client for Microsoft Graph Calendar endpoints.
    /// Fetches calendar permissions for user mailboxes.
    /// </summary>
    public class GraphRestApiClientCalendar : GraphRestApiClientBase
    {
        public GraphRestApiClientCalendar(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
 {
        }

        /// <summary>
        /// Gets users with calendar permissions for a specific mailbox via Microsoft Graph API.
        /// Returns list of users who have been granted access to the specified user's calendar.
        /// </summary>
        /// <param name="mailboxName">UPN or user principal name of the mailbox</param>
        /// <returns>List of users with calendar permissions</returns>
        public List<ExchangeOnlineMailboxFolderAccessItem> GetCalendarPermissions(string mailboxName)
        {
            // mailboxName goes into the path without encoding, so it must already be valid in a
            // URL, for example a plain UPN.
            var url = $"{GraphUrl}/users/{mailboxName}/calendar/calendarPermissions";

            // A missing "value" array gives an empty list rather than an exception.
            return (from p in (JObject.Parse(Task.Run(async () => await RestApiClient.GetAsync(url)).Result)["value"] as JArray ?? new JArray())
                    select new ExchangeOnlineMailboxFolderAccessItem
                    {
                         // The display name is preferred over the address; an entry with neither
                         // becomes "Unknown" and is then filtered out.
                         User = p["emailAddress"]?["name"]?.ToString() ?? p["emailAddress"]?["address"]?.ToString() ?? "Unknown",
                         AccessRights = MapGraphCalendarRoleToAccessRights(p["role"]?.ToString())
                    })
                    .Where(item => item.User != "Default" && item.User != "Anonymous" && item.User != "My Organization" && item.User != "Unknown")
                    .ToList();
        }

        /// <summary>
        /// Maps Graph API calendarPermissions role values to ExchangeOnlineMailboxFolderAccessItem.AccessRights strings.
        /// Graph roles: none, freeBusyRead, limitedRead, read, write, delegateWithoutPrivateEventAccess, delegateWithPrivateEventAccess
        /// Exchange Online roles: Owner, PublishingEditor, Editor, PublishingAuthor, Author, NonEditingAuthor, Reviewer, Contributor, None, etc.
        /// </summary>
        private static string MapGraphCalendarRoleToAccessRights(string graphRole)
        {
            // Both delegate roles map to "Editor", so delegation and private-event access are
            // lost. Unknown roles pass through unchanged, and null gives "None".
            return graphRole switch
            {
                "none" => "None",
                "freeBusyRead" => "AvailabilityOnly",
                "limitedRead" => "LimitedDetails",
                "read" => "Reviewer",
                "write" => "Editor",
                "delegateWithoutPrivateEventAccess" => "Editor",
                "delegateWithPrivateEventAccess" => "Editor",
                _ => graphRole ?? "None"
            };
        }
    }
}
