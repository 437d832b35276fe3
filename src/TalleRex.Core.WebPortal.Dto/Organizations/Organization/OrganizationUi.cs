/*
 * Carries one organization's identity, directory and address-list names, default domain, database
 * and storage limits as a sealed, flat object.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public sealed class OrganizationUi
    {
        public int Id { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// SharePoint, SharePoint Enterprise and SharePoint Online each have a Max and a Warning
        /// storage figure; nothing here checks that Warning stays below Max.
        /// </summary>
        public int MaxSharePointStorage { get; set; }
        public int WarningSharePointStorage { get; set; }
        public int MaxSharePointEnterpriseStorage { get; set; }
        public int WarningSharePointEnterpriseStorage { get; set; }
        public int MaxSharePointOnlineStorage { get; set; }
        public int WarningSharePointOnlineStorage { get; set; }
        public string DistinguishedName { get; set; }

        public string OrganizationId { get; set; }

        public string DefaultDomain { get; set; }

        public string OfflineAddressBook { get; set; }

        public string AddressList { get; set; }

        public string RoomsAddressList { get; set; }

        public string GlobalAddressList { get; set; }

        public string AddressBookPolicy { get; set; }

        public string Database { get; set; }

        public string SecurityGroup { get; set; }

        public int DiskSpace { get; set; }

        /// <summary>
        /// An int day count, which reads as 0 when unset.
        /// </summary>
        public int KeepDeletedItemsDays { get; set; }
    }
}
