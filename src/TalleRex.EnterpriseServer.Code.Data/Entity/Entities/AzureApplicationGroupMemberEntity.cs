/*
 * Links one catalog application to one group as a many-to-many join row with its own integer key.
 * The unique index on GroupId and ApplicationId lets an application appear at most once in a
 * group, though it may belong to several groups.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationGroupMember")]
[Index("GroupId", "ApplicationId", Name = "UQ_AzureApplicationGroupMember_Group_App", IsUnique = true)]
public partial class AzureApplicationGroupMemberEntity
{
    [Key]
    public int Id { get; set; }

    public int GroupId { get; set; }

    public int ApplicationId { get; set; }

    [ForeignKey("ApplicationId")]
    [InverseProperty("AzureApplicationGroupMember")]
    public virtual AzureApplicationCatalogEntity Application { get; set; } = null!;

    [ForeignKey("GroupId")]
    [InverseProperty("AzureApplicationGroupMember")]
    public virtual AzureApplicationGroupEntity Group { get; set; } = null!;
}
