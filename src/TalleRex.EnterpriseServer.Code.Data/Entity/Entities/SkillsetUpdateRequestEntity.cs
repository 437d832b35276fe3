/*
 * Maps SkillsetUpdateRequests. Each row carries skills and certifications as JSON text for a
 * UserId and a PeerId, plus a status and optional decision details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SkillsetUpdateRequests")]
public class SkillsetUpdateRequestEntity
{
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    public int PeerId { get; set; }

    public string SkillsJson { get; set; }

    public string CertificationsJson { get; set; }

    /// <summary>
    /// A new object starts as "Pending", and any value set later must fit in 20 characters.
    /// </summary>
    [StringLength(20)]
    public string Status { get; set; } = "Pending";

    [StringLength(2000)]
    public string DecisionComment { get; set; }

    public int? DecidedByPeerId { get; set; }

    public DateTime? DecisionDateUtc { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }
}
