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

    /// <summary>The storage space level that offers the space to its resource groups; none for a cloud folders root.</summary>
    public int? LevelId { get; set; }

    /// <summary>A disabled space keeps its folders but is offered for no new ones.</summary>
    public bool IsDisabled { get; set; }

    /// <summary>The FSRM quota on the space's folder (a QuotaType value) and its size; 0 bytes puts none.</summary>
    public int FsrmQuotaType { get; set; }

    public long FsrmQuotaSizeBytes { get; set; }

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageMigrationFoldersEntity> StorageMigrationFolders { get; set; } = new List<StorageMigrationFoldersEntity>();

    [InverseProperty("StorageSpace")]
    public virtual ICollection<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; } = new List<StorageSpaceFoldersEntity>();
}
