/*
 * Maps an O365OfferPrice row giving list and ERP prices in one currency for an offer, linked
 * through the string OfferId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(OfferId), Name = "IX_O365OfferPrice_OfferId")]
[Table("O365OfferPrice")]
public class O365OfferPriceEntity
{
    [Key]
    public int ID { get; set; }

    [StringLength(200)]
    public string OfferId { get; set; }

    [StringLength(100)]
    public string Currency { get; set; }

    /// <summary>
    /// Nullable doubles, so an absent price is stored as NULL rather than 0.
    /// </summary>
    public double? ListPrice { get; set; }

    public double? ErpPrice { get; set; }

    [ForeignKey("OfferId")]
    [InverseProperty("O365OfferPrice")]
    public virtual O365OffersEntity Offer { get; set; }
}
