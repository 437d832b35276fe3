/*
 * Maps a package source with a name and a URL, each up to 255 characters. Its packages reference
 * it through SourceID and fill the collection below, which starts empty on a new instance.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ChocoSources")]
    public class ChocoSourcesEntity
    {
        [Key]
        public int ID { get; set; }
        
        [StringLength(255)]
        public string Name { get; set; }
        
        [StringLength(255)]
        public string Url { get; set; }
        
        public int Status { get; set; }
        
        [InverseProperty("Source")]
        public virtual ICollection<ChocoSourcePackagesEntity> ChocoSourcePackages { get; set; } = new List<ChocoSourcePackagesEntity>();
    }
}
