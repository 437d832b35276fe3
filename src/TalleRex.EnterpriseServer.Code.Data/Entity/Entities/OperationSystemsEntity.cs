/*
 * Maps OperationSystems rows, each with a generated int Id and a name, and reaches their family
 * rows through Families, the inverse of OperationSystemFamiliesEntity.OperationSystem.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("OperationSystems")]
  public class OperationSystemsEntity
  {
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [InverseProperty("OperationSystem")]
    public virtual ICollection<OperationSystemFamiliesEntity> Families { get; set; } = new List<OperationSystemFamiliesEntity>();
  }
}
