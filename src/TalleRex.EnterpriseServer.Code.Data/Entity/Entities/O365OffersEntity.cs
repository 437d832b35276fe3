/*
 * Maps one O365Offers row per offer, keyed by a string OfferId, and exposes the rows in other
 * tables that point back at it. Each collection is paired with a named reference navigation on the
 * dependent entity through InverseProperty, so EF Core builds one relationship per pair. Each
 * collection starts as an empty list, so a new offer can take children without a null check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("O365Offers")]
  public class O365OffersEntity
  {


    /// <summary>
    /// EF Core generates no value for this string key, so the caller must set it. Dependents such
    /// as O365UserLicensesEntity use the same 200-character length for their foreign key.
    /// </summary>
    [Key]
    [StringLength(200)]
    public string OfferId { get; set; }

    [StringLength(300)]
    public string DisplayName { get; set; }

    [StringLength(500)]
    public string OfferUrl { get; set; }

    public int LicenseAgreementType { get; set; }

    public bool IsAddon { get; set; }

    [StringLength(50)]
    public string UnitType { get; set; }

    public bool IsNotAvailableForPurchase { get; set; }

    public bool AlwaysFullQuota { get; set; }

    [InverseProperty("Offer")]
    public virtual ICollection<O365OfferPriceEntity> O365OfferPrice { get; set; } = new List<O365OfferPriceEntity>();

    [InverseProperty("Offer")]
    public virtual ICollection<O365OfferResourceGroupsEntity> O365OfferResourceGroups { get; set; } = new List<O365OfferResourceGroupsEntity>();

    [InverseProperty("Offer")]
    public virtual ICollection<O365UserLicensesEntity> O365UserLicenses { get; set; } = new List<O365UserLicensesEntity>();

    [InverseProperty("ParentOffer")]
    public virtual ICollection<Office365OfferReferencesEntity> Office365OfferReferences { get; set; } = new List<Office365OfferReferencesEntity>();

    [InverseProperty("Offer")]
    public virtual ICollection<SupportServiceLevelsLicensesEntity> SupportServiceLevelsLicenses { get; set; } = new List<SupportServiceLevelsLicensesEntity>();

    [InverseProperty("ParentOffer")]
    public virtual ICollection<Office365ServiceLevelOfferUpgradesEntity> Office365ServiceLevelOfferUpgrades { get; set; } = new List<Office365ServiceLevelOfferUpgradesEntity>();
  }
}
