/*
 * Stores an external login identity per account and login type under a composite key. For example,
 * account 5 can hold one row for type 1 and one for type 2, but a second type 1 row breaks the
 * key.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[PrimaryKey(nameof(AccountId), nameof(Type))]
[Table("ExchangeAccountsExternalLogins")]
public class ExchangeAccountsExternalLoginsEntity
{
    [Key]
    public int AccountId { get; set; }

    [Key]
    public int Type { get; set; }

    [StringLength(256)]
    public string? Identity { get; set; }

    [ForeignKey("AccountId")]
    [InverseProperty("ExchangeAccountsExternalLogins")]
    public virtual ExchangeAccountsEntity? Account { get; set; } = null!;
}
