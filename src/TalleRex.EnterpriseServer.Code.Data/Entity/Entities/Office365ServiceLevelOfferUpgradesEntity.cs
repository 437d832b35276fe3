/*
 * Keeps offer and parent-offer pairs in Office365ServiceLevelOfferUpgrades, shaped like
 * Office365OfferReferencesEntity, with a navigation only to the parent offer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// Each pair can appear once. The ParentOfferId index covers lookups by parent, which the key
  /// index, led by OfferId, does not.
  /// </summary>
  [PrimaryKey(nameof(OfferId), nameof(ParentOfferId))]
  [Index(nameof(ParentOfferId), Name = "Office365ServiceLevelOfferUpgrades_IX")]
  [Table("Office365ServiceLevelOfferUpgrades")]
  public class Office365ServiceLevelOfferUpgradesEntity
  {
    
    [Key]
    [StringLength(200)]
    public string OfferId { get; set; }

    [Key]
    [StringLength(200)]
    public string ParentOfferId { get; set; }

    [ForeignKey("ParentOfferId")]
    [InverseProperty("Office365ServiceLevelOfferUpgrades")]
    public virtual O365OffersEntity ParentOffer { get; set; }
  }
}
