using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AccessTokens")]
public class AccessTokensEntity
{
    [Key]
    public int ID { get; set; }

    public int AccountID { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("AccessTokens")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}
