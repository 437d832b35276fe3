/*
 * Records which group, by string id, a privileged access request covers. It keeps the group's
 * display name and authentication flag as they stood, linked back to the request through
 * PAMRequestId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PamRequestEntraGroups")]
    public class PamRequestEntraGroupsEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(36)]
        public string GroupId { get; set; }
        public int PAMRequestId { get; set; }
        [StringLength(256)]
        public string DisplayNameHistory { get; set; }
        /// <summary>
        /// Required on a nullable bool makes EF Core create a NOT NULL column, even though the
        /// property itself can hold null.
        /// </summary>
        [Required]
        public bool? RequiredAuthenticationHistory { get; set; }

        /// <summary>
        /// The request entity must expose a PamRequestEntraGroups collection for this inverse
        /// pairing to resolve.
        /// </summary>
        [ForeignKey("PAMRequestId")]
        [InverseProperty("PamRequestEntraGroups")]
        public virtual PrivilegedAccessManagementRequestEntity PAMRequest { get; set; }
    }
}
