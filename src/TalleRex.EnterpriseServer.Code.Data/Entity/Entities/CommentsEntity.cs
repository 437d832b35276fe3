using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Comments")]
public class CommentsEntity
{
    [Key]
    public int CommentID { get; set; }

    public int UserID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("CommentsNavigation")]
    public virtual UsersEntity User { get; set; } = null!;
}
