using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureGuestUsersExpiration")]
public class AzureGuestUsersExpirationEntity
{
    [Key]
    public int Id { get; set; }
}
