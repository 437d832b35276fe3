/*
 * Holds typed property values of Exchange accounts in OrganizationUserProperties, linked by the
 * required AccountId and indexed on it for per-account lookups.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Index(nameof(AccountId), Name = "IX_OrganizationUserProperties_AccountId")]
  [Table("OrganizationUserProperties")]
  public class OrganizationUserPropertiesEntity
  {
    
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    public int Property { get; set; }

    public int Type { get; set; }

    /// <summary>
    /// ValueEncrypted has no length limit, so it maps to an unbounded string column.
    /// </summary>
    public string ValueEncrypted { get; set; }

    [ForeignKey("AccountId")]
    [InverseProperty("OrganizationUserProperties")]
    public virtual ExchangeAccountsEntity Account { get; set; }
  }
}
