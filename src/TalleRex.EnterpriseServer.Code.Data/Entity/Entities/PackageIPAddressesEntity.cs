using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("PackageIPAddresses")]
public class PackageIPAddressesEntity
{
    [Key]
    public int PackageAddressID { get; set; }

    public int? LocationId { get; set; }

    [ForeignKey("LocationId")]
    [InverseProperty("PackageIPAddresses")]
    public virtual OrganizationLocationsEntity? Location { get; set; }
}
