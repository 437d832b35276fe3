/*
 * Maps a storage space level with a name of up to 300 characters and an unbounded description,
 * plus the resource groups assigned to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("StorageSpaceLevels")]
    public class StorageSpaceLevelsEntity
    {
        /// <summary>
        /// Starts the collection empty so groups can be added before the level is saved.
        /// </summary>
        public StorageSpaceLevelsEntity()
        {
            StorageSpaceLevelResourceGroups = new List<StorageSpaceLevelResourceGroupsEntity>();
        }

        [Key]
        public int ID { get; set; }

        [StringLength(300)]
        public string Name { get; set; }

        public string Description { get; set; }

        [InverseProperty("Level")]
        public virtual ICollection<StorageSpaceLevelResourceGroupsEntity> StorageSpaceLevelResourceGroups { get; set; }
    }
}
