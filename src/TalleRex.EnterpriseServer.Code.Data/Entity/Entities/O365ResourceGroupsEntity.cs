/*
 * Represents O365ResourceGroups rows, each with a generated int ID and a name, and lists the offer
 * links that reference the group.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("O365ResourceGroups")]
  public class O365ResourceGroupsEntity
  {


    [Key]
    public int ID { get; set; }

    [StringLength(300)]
    public string Name { get; set; }

    /// <summary>
    /// DependOfId and ParentId are nullable plain columns with no navigation, and this class
    /// declares no relationship for them.
    /// </summary>
    public int? DependOfId { get; set; }

    public int? ParentId { get; set; }

    [InverseProperty("ResourceGroup")]
    public virtual ICollection<O365OfferResourceGroupsEntity> O365OfferResourceGroups { get; set; } = new List<O365OfferResourceGroupsEntity>();
  }
}
