/*
 * Maps a link row pairing one offer, by string OfferId, with one resource group, by int
 * ResourceGroupId. Both sides list these rows through their O365OfferResourceGroups collections.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("O365OfferResourceGroups")]
public class O365OfferResourceGroupsEntity
{
    [Key]
    public int ID { get; set; }

    [StringLength(200)]
    public string OfferId { get; set; }

    public int ResourceGroupId { get; set; }

    [ForeignKey("OfferId")]
    [InverseProperty("O365OfferResourceGroups")]
    public virtual O365OffersEntity Offer { get; set; }

    [ForeignKey("ResourceGroupId")]
    [InverseProperty("O365OfferResourceGroups")]
    public virtual O365ResourceGroupsEntity ResourceGroup { get; set; }
}
