/*
 * Stores links from an offer id to a parent offer in Office365OfferReferences, with a navigation
 * only to the parent offer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// The key index leads with OfferId, so O365OfferReferences_IX is the index that serves lookups
  /// by ParentOfferId.
  /// </summary>
  [PrimaryKey(nameof(OfferId), nameof(ParentOfferId))]
  [Index(nameof(ParentOfferId), Name = "O365OfferReferences_IX")]
  [Table("Office365OfferReferences")]
  public class Office365OfferReferencesEntity
  {
    
    [Key]
    [StringLength(200)]
    public string OfferId { get; set; }

    [Key]
    [StringLength(200)]
    public string ParentOfferId { get; set; }

    [ForeignKey("ParentOfferId")]
    [InverseProperty("Office365OfferReferences")]
    public virtual O365OffersEntity ParentOffer { get; set; }
  }
}
