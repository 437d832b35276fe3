/*
 * Defines a named group of catalog applications, and the unique index on Name allows no two groups
 * with the same name. Membership is held in AzureApplicationGroupMemberEntity rows that link back
 * through their Group navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationGroup")]
[Index("Name", Name = "UQ_AzureApplicationGroup_Name", IsUnique = true)]
public partial class AzureApplicationGroupEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Description has no length limit, unlike the 256-character Name.
    /// </summary>
    public string? Description { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    [InverseProperty("Group")]
    public virtual ICollection<AzureApplicationGroupMemberEntity> AzureApplicationGroupMember { get; set; } = new List<AzureApplicationGroupMemberEntity>();
}
