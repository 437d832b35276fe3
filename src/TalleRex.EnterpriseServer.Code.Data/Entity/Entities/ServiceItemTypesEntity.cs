using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ServiceItemTypes")]
public class ServiceItemTypesEntity
{
    [Key]
    public int ItemTypeID { get; set; }

    public int? GroupID { get; set; }

    [StringLength(50)]
    public string? DisplayName { get; set; }

    [StringLength(200)]
    public string? TypeName { get; set; }

    public int TypeOrder { get; set; }

    public bool? CalculateDiskspace { get; set; }

    public bool? CalculateBandwidth { get; set; }

    public bool? Suspendable { get; set; }

    public bool? Disposable { get; set; }

    public bool? Searchable { get; set; }

    public bool Importable { get; set; }

    public bool Backupable { get; set; }
}
