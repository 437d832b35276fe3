/*
 * Describes Microsoft Graph user payloads for Newtonsoft.Json. The JsonProperty attributes map
 * camelCase names and annotation names such as "@removed" and "manager@delta" onto properties.
 * UsersResponse wraps one page of users along with its paging and delta links. Each GraphUser
 * carries manager data either as delta references in Managers or as a full nested GraphUser.
 * Removed and DeltaManager hold the deletion markers that delta responses attach. In Graph delta
 * paging, NextLink is filled on intermediate pages and DeltaLink on the final one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// Plain id and name pair read from Graph JSON.
    /// </summary>
    public class GraphSensitivityLabelParent
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class GraphUser
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("onPremisesImmutableId")]
        public string OnPremisesImmutableId { get; set; }
        [JsonProperty("accountEnabled")]
        public bool AccountEnabled { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("givenName")]
        public string GivenName { get; set; }
        [JsonProperty("surname")]
        public string Surname { get; set; }
        [JsonProperty("streetAddress")]
        public string StreetAddress { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        [JsonProperty("jobTitle")]
        public string JobTitle { get; set; }
        [JsonProperty("department")]
        public string Department { get; set; }
        [JsonProperty("officeLocation")]
        public string OfficeLocation { get; set; }
        [JsonProperty("businessPhones")]
        public string[] BusinessPhones { get; set; }
        [JsonProperty("faxNumber")]
        public string FaxNumber { get; set; }
        [JsonProperty("mobilePhone")]
        public string MobilePhone { get; set; }
        /// <summary>
        /// Filled only when a delta response marks this user as deleted, with Reason holding the
        /// text Graph gives; it stays null for live users.
        /// </summary>
        [JsonProperty("@removed")]
        public Removed Removed { get; set; }
        /// <summary>
        /// Nullable so a missing or null birthday or hire date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("birthday")]
        public DateTime? BirthDate { get; set; }
        [JsonProperty("employeeHireDate")]
        public DateTime? HireDate { get; set; }
        [JsonProperty("manager@delta")]
        public DeltaManager[]? Managers { get; set; }
        /// <summary>
        /// Holds the full manager object when Graph returns it inline; the type is recursive, so
        /// that manager can nest its own Manager.
        /// </summary>
        [JsonProperty("manager")]
        public GraphUser? Manager { get; set; }
    }

    public class DeltaManager
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("@removed")]
        public JObject Removed { get; set; }
    }

    public class Removed
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }
    }

    public class UsersResponse
    {
        [JsonProperty("value")]
        public List<GraphUser> Users { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("@odata.deltaLink")]
        public string DeltaLink { get; set; }

        /// <summary>
        /// Because Users starts as an empty list, a page whose JSON omits "value" leaves Users
        /// empty rather than null, so callers can iterate it directly.
        /// </summary>
        public UsersResponse()
        {
            Users = new List<GraphUser>();
        }
    }



}
