using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// Stores one page and control entry for a peer role, with an integer access type. The row is
    /// linked to its role through PeerRoleId.
    /// </summary>
    [Table("PeerRoleModules")]
    public class PeerRoleModulesEntity
    {
        [Key]
        public int ID { get; set; }
        public int PeerRoleId { get; set; }
        /// <summary>
        /// Page and Control are each capped at 250 characters.
        /// </summary>
        [StringLength(250)]
        public string Page { get; set; }
        [StringLength(250)]
        public string Control { get; set; }
        public int AccessType { get; set; }

        /// <summary>
        /// PeerRolesEntity must expose a PeerRoleModules collection for this pairing to resolve.
        /// </summary>
        [ForeignKey("PeerRoleId")]
        [InverseProperty("PeerRoleModules")]
        public virtual PeerRolesEntity PeerRole { get; set; }
    }
}
