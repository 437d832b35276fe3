/*
 * Maps a package listed under a package source. SourceID is a required foreign key to
 * ChocoSourcesEntity and fills its ChocoSourcePackages collection. RDS server application rows
 * point back to a package through their Package navigation.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ChocoSourcePackages")]
    public class ChocoSourcePackagesEntity
    {
        [Key]
        public int ID { get; set; }

        public int SourceID { get; set; }
        
        [StringLength(255)]
        public string Name { get; set; }
        
        [StringLength(255)]
        public string Title { get; set; }
        
        [StringLength(128)]
        public string Version { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime? PublishedDate { get; set; }
        
        public string Description { get; set; }
        
        /// <summary>
        /// Status is a plain int, and the mapping enforces no range on it.
        /// </summary>
        public int Status { get; set; }
        
        [ForeignKey("SourceID")]
        [InverseProperty("ChocoSourcePackages")]
        public virtual ChocoSourcesEntity Source { get; set; }
        
        /// <summary>
        /// The collection starts as an empty list, so a new package needs no null check.
        /// </summary>
        [InverseProperty("Package")]
        public virtual ICollection<RDSServerApplicationsEntity> RDSServerApplications { get; set; } = new List<RDSServerApplicationsEntity>();
    }
}
