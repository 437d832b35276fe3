using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("StorageSpaces")]
public class StorageSpacesEntity
{
    [Key]
    public int Id { get; set; }

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageMigrationFoldersEntity> StorageMigrationFolders { get; set; } = new List<StorageMigrationFoldersEntity>();

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; } = new List<StorageSpaceFoldersEntity>();
}
