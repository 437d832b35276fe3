/*
 * Maps a join row pairing a storage space level with a resource group; LevelId and GroupID are the
 * foreign keys, so one level can hold many groups and one group can sit in many levels.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("StorageSpaceLevelResourceGroups")]
    public class StorageSpaceLevelResourceGroupsEntity
    {
        [Key]
        public int ID { get; set; }

        public int LevelId { get; set; }

        public int GroupID { get; set; }

        [ForeignKey("GroupID")]
        [InverseProperty("StorageSpaceLevelResourceGroups")]
        public virtual ResourceGroupsEntity Group { get; set; }

        [ForeignKey("LevelId")]
        [InverseProperty("StorageSpaceLevelResourceGroups")]
        public virtual StorageSpaceLevelsEntity Level { get; set; }
    }
}
