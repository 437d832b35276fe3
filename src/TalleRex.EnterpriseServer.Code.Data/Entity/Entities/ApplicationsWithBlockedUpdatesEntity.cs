/*
 * Each row refers to one ApplicationsEntity through the required ApplicationId. OrgItemId is an
 * optional integer with no navigation, so this class does not enforce what it points to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ApplicationsWithBlockedUpdates")]
public class ApplicationsWithBlockedUpdatesEntity
{
    [Key]
    public int Id { get; set; }

    public int ApplicationId { get; set; }

    public int? OrgItemId { get; set; }

    [ForeignKey(nameof(ApplicationId))]
    [InverseProperty("ApplicationsWithBlockedUpdates")]
    public virtual ApplicationsEntity Application { get; set; }
}
