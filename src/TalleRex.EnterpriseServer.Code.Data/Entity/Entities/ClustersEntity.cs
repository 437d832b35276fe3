/*
 * Maps a named cluster. Services point to it through their Cluster navigation and fill the
 * Services collection, which starts as an empty list on a new instance.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Clusters")]
    public class ClustersEntity
    {
        [Key]
        public int ClusterID { get; set; }
        
        [StringLength(100)]
        public string ClusterName { get; set; }

        [InverseProperty("Cluster")]
        public virtual ICollection<ServicesEntity> Services { get; set; } = new List<ServicesEntity>();
        
    }
}
