using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// An address held by a space: at most one space holds an address at a time; within the space it may serve an item
/// (a web site, a virtual machine), an organization and one of its locations.
/// </summary>
[Table("PackageIPAddresses")]
public class PackageIPAddressesEntity
{
    [Key]
    public int PackageAddressID { get; set; }

    public int PackageID { get; set; }

    public int AddressID { get; set; }

    /// <summary>The item of the space that uses the address; null while it is unassigned.</summary>
    public int? ItemID { get; set; }

    public bool IsPrimary { get; set; }

    /// <summary>The organization item of the space that the address belongs to, when it serves one.</summary>
    public int? OrgID { get; set; }

    public int? LocationId { get; set; }

    [ForeignKey("LocationId")]
    [InverseProperty("PackageIPAddresses")]
    public virtual OrganizationLocationsEntity? Location { get; set; }
}
