using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ServiceItemTypes")]
public class ServiceItemTypesEntity
{
    [Key]
    public int ItemTypeID { get; set; }
}
