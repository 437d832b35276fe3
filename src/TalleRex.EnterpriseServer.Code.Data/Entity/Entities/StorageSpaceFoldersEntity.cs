/*
 * Maps a StorageSpaceFolders row: a named folder inside one storage space, with its path, UNC
 * path, quota type and size, and optional links to a service item and an Exchange account. OWA
 * permission rows and migration rows hang off it as collections, each pointing back through its
 * own Folder property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The second index leads with ItemId, so SQL Server can use it for lookups by item alone as
    /// well as by item, domain and folder type.
    /// </summary>
    [Index("Domain", "FolderType", Name = "IX_StorageSpaceFolders_Domain_FolderType")]
    [Index("ItemId", "Domain", "FolderType", Name = "IX_StorageSpaceFolders_ItemId_Domain_FolderType")]
    [Index("StorageSpaceId", Name = "IX_StorageSpaceFolders_StorageSpaceId")]
    [Table("StorageSpaceFolders")]
    public class StorageSpaceFoldersEntity
    {
        /// <summary>
        /// Starts both collections empty so related rows can be added to a new folder without a
        /// null check.
        /// </summary>
        public StorageSpaceFoldersEntity()
        {
            EnterpriseFoldersOwaPermissions = new List<EnterpriseFoldersOwaPermissionsEntity>();
            StorageMigrationFolders = new List<StorageMigrationFoldersEntity>();
        }

        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Unicode(false) maps the column to varchar, at most 300 characters.
        /// </summary>
        [StringLength(300)]
        [Unicode(false)]
        public string Name { get; set; }

        public int StorageSpaceId { get; set; }

        [Unicode(false)]
        public string Path { get; set; }

        [Unicode(false)]
        public string UncPath { get; set; }

        public int FsrmQuotaType { get; set; }

        public long FsrmQuotaSizeBytes { get; set; }

        [StringLength(255)]
        public string AdministratorEmail { get; set; }

        public int? LimitPercent { get; set; }

        [StringLength(255)]
        public string Domain { get; set; }

        public int? ItemId { get; set; }

        public int? AccountId { get; set; }

        public int? FolderType { get; set; }

        /// <summary>
        /// The legacy datetime type rounds to about 3 milliseconds, so a value read back may differ
        /// slightly from the DateTime that was saved.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime UpdatedAt { get; set; }

        [ForeignKey("AccountId")]
        [InverseProperty("StorageSpaceFolders")]
        public virtual ExchangeAccountsEntity Account { get; set; }

        [InverseProperty("Folder")]
        public virtual ICollection<EnterpriseFoldersOwaPermissionsEntity> EnterpriseFoldersOwaPermissions { get; set; }

        [ForeignKey("ItemId")]
        [InverseProperty("StorageSpaceFolders")]
        public virtual ServiceItemsEntity Item { get; set; }

        [InverseProperty("Folder")]
        public virtual ICollection<StorageMigrationFoldersEntity> StorageMigrationFolders { get; set; }

        [ForeignKey("StorageSpaceId")]
        [InverseProperty("StorageSpaceFolders")]
        public virtual StorageSpacesEntity StorageSpace { get; set; }
    }
}
