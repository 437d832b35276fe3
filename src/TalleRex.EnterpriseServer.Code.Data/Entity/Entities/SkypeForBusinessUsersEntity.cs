using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SkypeForBusinessUsers")]
public class SkypeForBusinessUsersEntity
{
    [Key]
    public int SkypeForBusinessUserID { get; set; }
}
