/*
 * Holds an optional settings row for an account; its primary key AccountID is also the foreign key
 * to ExchangeAccounts, so each account has at most one such row.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ExchangeAccountUkgSettings")]
public class ExchangeAccountUkgSettingsEntity
{
    [Key]
    public int AccountID { get; set; }

    public bool DoNotDisableUserOnUkgStatus { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("ExchangeAccountUkgSettings")]
    public virtual ExchangeAccountsEntity? Account { get; set; } = null!;
}
