/*
 * Records licenses held by Exchange accounts in O365UserLicenses, each tied to an account by
 * AccountID and to an offer by the string OfferId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// The index leads with OfferId, so it serves queries that filter by offer alone or by offer and
  /// IsExternal together.
  /// </summary>
  [Index(nameof(OfferId), nameof(IsExternal), Name = "IX_O365UserLicenses_OfferId_IsExternal")]
  [Table("O365UserLicenses")]
  public class O365UserLicensesEntity
  {
    
    [Key]
    public int ID { get; set; }

    [StringLength(200)]
    public string OfferId { get; set; }

    public int ItemID { get; set; }

    public int AccountID { get; set; }

    public Guid SkuId { get; set; }

    [StringLength(300)]
    public string Name { get; set; }

    /// <summary>
    /// IsExternal is nullable, so a row can hold true, false or no value.
    /// </summary>
    public bool? IsExternal { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("O365UserLicenses")]
    public virtual ExchangeAccountsEntity Account { get; set; }

    [ForeignKey("OfferId")]
    [InverseProperty("O365UserLicenses")]
    public virtual O365OffersEntity Offer { get; set; }
  }
}
