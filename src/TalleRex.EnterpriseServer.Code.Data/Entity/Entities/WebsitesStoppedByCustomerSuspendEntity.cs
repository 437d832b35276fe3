/*
 * Records a website, as a ServiceItemsEntity, in the WebsitesStoppedByCustomerSuspend table; each
 * row holds only its own key and the required WebsiteId link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebsitesStoppedByCustomerSuspend")]
public class WebsitesStoppedByCustomerSuspendEntity
{
    [Key]
    public int Id { get; set; }

    public int WebsiteId { get; set; }

    [ForeignKey("WebsiteId")]
    [InverseProperty("WebsitesStoppedByCustomerSuspend")]
    public virtual ServiceItemsEntity Website { get; set; } = null!;
}
