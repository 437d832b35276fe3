using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.HostedSolution;

public class Organization : ServiceProviderItem
{
    public string AddressBookPolicy { get; set; }
    public string AddressList { get; set; }
    public string DistinguishedName { get; set; }
    public string GlobalAddressList { get; set; }
    public bool LiveUsersInO365 { get; set; }
    public string OfflineAddressBook { get; set; }
    public int OrgItemId { get; set; }
    public string OrganizationId { get; set; }
    public bool RemovePartnerRelationship { get; set; }
    public string RoomsAddressList { get; set; }
    public string SecurityGroup { get; set; }
    /// <summary>The space's default organization.</summary>
    public bool IsDefault { get; set; }
    public int UserId { get; set; }
}
