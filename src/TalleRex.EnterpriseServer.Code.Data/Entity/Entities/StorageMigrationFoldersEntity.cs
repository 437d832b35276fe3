/*
 * Maps a StorageMigrationFolders row linking one storage space folder to one storage space, with a
 * domain string; FolderId and StorageSpaceId bind to the two navigation properties, and each one
 * names the matching collection on the other entity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("StorageMigrationFolders")]
    public class StorageMigrationFoldersEntity
    {
        [Key]
        public int ID { get; set; }

        public int FolderId { get; set; }

        public int StorageSpaceId { get; set; }

        /// <summary>
        /// Capped at 255 characters, the same length as Domain on the folder entity.
        /// </summary>
        [StringLength(255)]
        public string Domain { get; set; }

        [ForeignKey("FolderId")]
        [InverseProperty("StorageMigrationFolders")]
        public virtual StorageSpaceFoldersEntity Folder { get; set; }

        [ForeignKey("StorageSpaceId")]
        [InverseProperty("StorageMigrationFolders")]
        public virtual StorageSpacesEntity StorageSpace { get; set; }
    }
}
