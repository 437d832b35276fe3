/*
 * Lists every user with an enabled Exchange service plan from Microsoft Graph v1.0 and turns each
 * into an ExchangeOnlineMailboxTableItem. GetMailboxes requests the first page, then follows
 * @odata.nextLink until it is absent, mapping each page through MapToMailboxItems. It blocks on
 * every request with .Result, and each request, including the nextLink pages, carries the
 * ConsistencyLevel: eventual header alongside $count=true.
 */
using System.Collections.Generic;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientMailboxes : GraphRestApiClientBase
    {
        public GraphRestApiClientMailboxes(string tenantId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory) { }

        /// <summary>
        /// Get mailboxes.
        /// This counts only users with license without archive mailboxes!
        /// API docs: https://learn.microsoft.com/en-us/graph/api/user-list?view=graph-rest-1.0&amp;tabs=http
        /// </summary>
        public List<ExchangeOnlineMailboxTableItem> GetMailboxes()
        {
            List<ExchangeOnlineMailboxTableItem> mailboxes = new List<ExchangeOnlineMailboxTableItem>();

            string url =
                "https://graph.microsoft.com/v1.0/users" +
                "?$select=id,displayName,givenName,surname,mail,userPrincipalName,createdDateTime" +
                "&$filter=assignedPlans/any(a:a/service eq 'exchange' and a/capabilityStatus eq 'Enabled')" +
                "&$count=true";

            // Blocks the calling thread on the async call, so a failed request surfaces as an
            // AggregateException from .Result.
            GraphMailboxUsersResponse response = this.RestApiClient.GetAsync<GraphMailboxUsersResponse>(url, ConsistencyHeaders).Result;
            mailboxes.AddRange(MapToMailboxItems(response.Value));

            // The nextLink already carries the full query, so it is requested as-is with the same
            // headers. The last page has no nextLink, which ends the loop.
            while (response.NextLink != null)
            {
                response = this.RestApiClient.GetAsync<GraphMailboxUsersResponse>(response.NextLink, ConsistencyHeaders).Result;
                mailboxes.AddRange(MapToMailboxItems(response.Value));
            }

            return mailboxes;
        }

        /// <summary>
        /// Static and shared by every call. The eventual consistency level goes with the
        /// $count=true query in GetMailboxes.
        /// </summary>
        private static readonly Dictionary<string, string> ConsistencyHeaders = new Dictionary<string, string>
        {
            ["ConsistencyLevel"] = "eventual",
        };

        /// <summary>
        /// A page without a value list maps to an empty list. Name and DisplayName both take
        /// displayName. A missing createdDateTime becomes DateTime.MinValue through the default
        /// DateTimeOffset, and .DateTime drops the offset.
        /// </summary>
        private static List<ExchangeOnlineMailboxTableItem> MapToMailboxItems(List<GraphMailboxUser> users)
        {
            List<ExchangeOnlineMailboxTableItem> mailboxes = new List<ExchangeOnlineMailboxTableItem>();
            if (users == null)
            {
                return mailboxes;
            }

            foreach (GraphMailboxUser user in users)
            {
                mailboxes.Add(new ExchangeOnlineMailboxTableItem
                {
                    ExternalDirectoryObjectId = user.Id,
                    DisplayName = user.DisplayName,
                    FirstName = user.GivenName,
                    LastName = user.Surname,
                    PrimaryEmailAddress = user.Mail,
                    UserPrincipalName = user.UserPrincipalName,
                    Name = user.DisplayName,
                    WhenCreated = user.CreatedDateTime.GetValueOrDefault().DateTime,
                });
            }

            return mailboxes;
        }
    }

    /// <summary>
    /// Holds only the fields that the $select in GetMailboxes asks for; JsonProperty maps each one
    /// to Graph's JSON name.
    /// </summary>
    public class GraphMailboxUser
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("givenName")]
        public string GivenName { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }

        [JsonProperty("createdDateTime")]
        public System.DateTimeOffset? CreatedDateTime { get; set; }
    }

    /// <summary>
    /// One page of the users query; NextLink is null on the last page.
    /// </summary>
    public class GraphMailboxUsersResponse
    {
        [JsonProperty("value")]
        public List<GraphMailboxUser> Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
