/*
 * Maps the PackageServices join table. Each row links one package to one service and may also name
 * a cluster service. The key is the pair of package id and service id, so a package can hold a
 * given service only once.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [PrimaryKey("PackageID", "ServiceID")]
    [Table("PackageServices")]
    public class PackageServicesEntity
    {
        [Key]
        public int PackageID { get; set; }
        [Key]
        public int ServiceID { get; set; }
        /// <summary>
        /// Nullable, so the cluster link is optional and the row saves without one.
        /// </summary>
        public int? ClusterServiceId { get; set; }

        /// <summary>
        /// ClusterService and Service both point at ServicesEntity. The distinct InverseProperty
        /// names are what keep EF Core from merging them into one relationship.
        /// </summary>
        [ForeignKey("ClusterServiceId")]
        [InverseProperty("PackageServicesClusterService")]
        public virtual ServicesEntity ClusterService { get; set; }
        [ForeignKey("PackageID")]
        [InverseProperty("PackageServices")]
        public virtual PackagesEntity Package { get; set; }
        [ForeignKey("ServiceID")]
        [InverseProperty("PackageServicesService")]
        public virtual ServicesEntity Service { get; set; }
    }
}
