/*
 * Entity for the AgentModels table, tied to its owning user through UserID and the User
 * navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AgentModels")]
public class AgentModelsEntity
{
    [Key]
    public int AgentModelId { get; set; }

    [StringLength(100)]
    public string Name { get; set; }

    public bool IsReasoning { get; set; }

    public bool IsDefault { get; set; }

    /// <summary>
    /// An ntext column, so the text has no length limit.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string AgentModelEndpointsData { get; set; }

    public int UserID { get; set; }

    [StringLength(1000)]
    public string Description { get; set; }

    public int Type { get; set; }

    public bool IsDefaultEmbedding { get; set; }

    public int ReasoningLevel { get; set; }

    public int Provider { get; set; }

    /// <summary>
    /// The navigation is nullable, but UserID is a non-null int, so a user id is always required;
    /// the User object itself need not be loaded.
    /// </summary>
    [ForeignKey("UserID")]
    [InverseProperty("AgentModels")]
    public virtual UsersEntity? User { get; set; }
}
