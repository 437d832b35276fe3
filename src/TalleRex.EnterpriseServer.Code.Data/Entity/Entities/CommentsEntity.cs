using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A comment that a user leaves on an item: the item is named by its type (the portal's CommentItemType name in upper
/// case, e.g. SPACESTATISTICS) and its id; the severity is the portal's CommentSeverityId number.
/// </summary>
[Table("Comments")]
public class CommentsEntity
{
    [Key]
    public int CommentID { get; set; }

    [StringLength(50)]
    public string ItemTypeID { get; set; } = null!;

    public int ItemID { get; set; }

    public int UserID { get; set; }

    public DateTime CreatedDate { get; set; }

    public string CommentText { get; set; } = null!;

    public int SeverityID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("CommentsNavigation")]
    public virtual UsersEntity User { get; set; } = null!;
}
