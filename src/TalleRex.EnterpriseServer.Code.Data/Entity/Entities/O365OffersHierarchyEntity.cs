/*
 * Stores each offer-to-child-offer link in O365OffersHierarchy as a row with a two-column key and
 * no navigations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// The key index leads with OfferId, so IX_ChildOfferId is the index that covers lookups by
  /// child.
  /// </summary>
  [PrimaryKey(nameof(OfferId), nameof(ChildOfferId))]
  [Index(nameof(ChildOfferId), Name = "IX_ChildOfferId")]
  [Table("O365OffersHierarchy")]
  public class O365OffersHierarchyEntity
  {
    
    [Key]
    [StringLength(36)]
    public string OfferId { get; set; }

    [Key]
    [StringLength(36)]
    public string ChildOfferId { get; set; }
  }
}
