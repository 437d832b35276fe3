/*
 * Maps one O365UserRoles row per role value held by an Exchange account, linked by the required
 * AccountID foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("O365UserRoles")]
  public class O365UserRolesEntity
  {
    
    [Key]
    public int ID { get; set; }

    /// <summary>
    /// ItemID is a plain int column with no relationship declared here.
    /// </summary>
    public int ItemID { get; set; }

    public int AccountID { get; set; }

    public int O365UserRole { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("O365UserRoles")]
    public virtual ExchangeAccountsEntity Account { get; set; }
  }
}
