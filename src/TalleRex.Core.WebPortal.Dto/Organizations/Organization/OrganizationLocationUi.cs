/*
 * Holds one organization location's address, phone and contact details, with only the location
 * name marked LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationLocationUi
    {
        /// <summary>
        /// Id and ItemId are separate ints, and both read 0 when unset.
        /// </summary>
        public int Id { get; set; }

        [LocRequired]
        public string LocationName { get; set; }
        public string LocationId { get; set; }
        public string LocationCode { get; set; }

        public string WebsiteUrl { get; set; }
        public string State { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// A non-nullable int, so a location with no manager set arrives with 0 here.
        /// </summary>
        public int ManagerAccountId { get; set; }
        public string Fax { get; set; }
        public string SecondaryPhone { get; set; }
        /// <summary>
        /// PhoneNumber2 sits beside SecondaryPhone; this class does not check either phone string.
        /// </summary>
        public string PhoneNumber2 { get; set; }
        public string PhoneNumber { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Address2 { get; set; }
        public string Address { get; set; }
        public int ItemId { get; set; }
        public bool ExcludeFromManagerRequirement { get; set; }
        public bool UpdateAddressOfAllAssociatedLocationUsers { get; set; }
    }
}
