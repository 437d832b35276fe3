using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("StorageSpaces")]
public class StorageSpacesEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>The space's name; for a cloud folders root, the service's name.</summary>
    [StringLength(300)]
    public string? Name { get; set; }

    /// <summary>The service whose server holds the folders (the cloud folders service of the spaces that use it).</summary>
    public int? ServiceId { get; set; }

    /// <summary>The root folder on that server under which each organization's folders are made.</summary>
    [StringLength(1000)]
    public string? Path { get; set; }

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageMigrationFoldersEntity> StorageMigrationFolders { get; set; } = new List<StorageMigrationFoldersEntity>();

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; } = new List<StorageSpaceFoldersEntity>();
}
