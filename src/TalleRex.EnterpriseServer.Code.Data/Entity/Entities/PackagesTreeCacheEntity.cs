/*
 * Maps PackagesTreeCache rows, each pairing a package with a parent package. The entity is
 * keyless, so EF Core reads these rows but does not track or save them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Keyless]
    [Table("PackagesTreeCache")]
    public class PackagesTreeCacheEntity
    {
        public int ParentPackageID { get; set; }
        public int PackageID { get; set; }

        [ForeignKey("PackageID")]
        public virtual PackagesEntity Package { get; set; }
        /// <summary>
        /// Both navigations point at PackagesEntity and declare no inverse, so PackagesEntity needs
        /// no matching collections for them.
        /// </summary>
        [ForeignKey("ParentPackageID")]
        public virtual PackagesEntity ParentPackage { get; set; }
    }
}
