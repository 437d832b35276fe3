/*
 * Maps a row of the PAMRequestShadowGroup table for Entity Framework Core. Each row ties one
 * privileged access request to a group by its integer id. It keeps its own copies of the group's
 * display name, shadow group text and authentication flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PAMRequestShadowGroup")]
    public class PAMRequestShadowGroupEntity
    {
        [Key]
        public int Id { get; set; }
        public int PAMRequestId { get; set; }
        public int GroupId { get; set; }
        [StringLength(256)]
        public string DisplayNameHistory { get; set; }
        public string ShadowGroupHistory { get; set; }
        public bool RequiredAuthenticationHistory { get; set; }

        /// <summary>
        /// PAMRequestId is the foreign key to the request. The inverse collection on
        /// PrivilegedAccessManagementRequestEntity must be named PAMRequestShadowGroup, or EF Core
        /// cannot pair the two ends when it builds the model.
        /// </summary>
        [ForeignKey("PAMRequestId")]
        [InverseProperty("PAMRequestShadowGroup")]
        public virtual PrivilegedAccessManagementRequestEntity PAMRequest { get; set; }
    }
}
