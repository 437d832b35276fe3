/*
 * Holds a tenant's postal address and contact name for the profile form. Country starts as a new
 * instance, so it is not null on a new object.
 */
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class TenantAddressUi
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public CountryUi Country { get; set; } = new CountryUi();
        public string PostalCode { get; set; }
        public string Region { get; set; }
        public string PhoneNumber { get; set; }
        public bool StateSelectorRequired { get; set; }
        /// <summary>
        /// TenantProfileUi writes this flag each time its own IsExternalTenant is set.
        /// </summary>
        public bool IsExternalTenant { get; set; }
    }
}
