/*
 * Maps password change requests as a keyless type, so EF Core can query these rows but never
 * tracks, inserts, updates or deletes them through SaveChanges; ID is an ordinary column here.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Keyless]
[Table("ExchangeAccountsPasswordChangeRequests")]
public class ExchangeAccountsPasswordChangeRequestsEntity
{
    public int ID { get; set; }

    public int ItemID { get; set; }

    public int AccountID { get; set; }

    public string? Password { get; set; }

    [ForeignKey("AccountID")]
    public virtual ExchangeAccountsEntity? Account { get; set; } = null!;
}
