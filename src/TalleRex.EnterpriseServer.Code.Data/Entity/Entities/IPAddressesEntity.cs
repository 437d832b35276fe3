using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("IPAddresses")]
public class IPAddressesEntity
{
    [Key]
    public int AddressID { get; set; }
}
