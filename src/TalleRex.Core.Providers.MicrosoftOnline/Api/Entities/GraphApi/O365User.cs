using System;
using System.Collections.Generic;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi
{
    /// <summary>
    /// A Microsoft 365 user as read from Graph. The lower-case members are the Graph JSON names
    /// filled by the paged user listing (with the raw JSON in xml and caller-named extras in ExtendedProperties).
    /// </summary>
    public class O365User
    {
        public string City { get; set; }
        public string Country { get; set; }
        public string Department { get; set; }
        public string Mail { get; set; }
        public string Mobile { get; set; }
        public string State { get; set; }
        public string Surname { get; set; }
        public bool? AccountEnabled { get; set; }
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string ImmutableId { get; set; }
        public string JobTitle { get; set; }
        public string ObjectId { get; set; }
        public string PostalCode { get; set; }
        public string StreetAddress { get; set; }
        public string TelephoneNumber { get; set; }
        public string UsageLocation { get; set; }
        public string FacsimileTelephoneNumber { get; set; }
        public string UserPrincipalName { get; set; }
        public string CompanyName { get; set; }
        public string PhysicalDeliveryOfficeName { get; set; }
        public DateTimeOffset? LastPasswordChangeDateTime { get; set; }
        public DateTimeOffset? LastSignInDateTime { get; set; }
        public DateTimeOffset? CreatedDateTime { get; set; }

        public string id { get; set; }
        public string givenName { get; set; }
        public string surname { get; set; }
        public bool? accountEnabled { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string xml { get; set; }
        public Dictionary<string, object> ExtendedProperties { get; set; }
    }
}
