/*
 * Top level of the asset hierarchy: a section holds categories, each category holds asset types,
 * and each type holds assets. A section has a name, an unbounded non-Unicode description and an
 * active flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerSections")]
public class AssetManagerSectionsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [Unicode(false)]
    public string Description { get; set; }

    public bool IsActive { get; set; }

    [InverseProperty("Section")]
    public virtual ICollection<AssetManagerCategoriesEntity> AssetManagerCategories { get; set; } = new List<AssetManagerCategoriesEntity>();
}
