/*
 * Maps a link between a PBX tenant and an organization item. The two unique indexes make the link
 * one-to-one: a tenant can appear in only one row and an OrgItemId in only one row, so a second
 * insert for either fails on save.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("OrgItemId", Name = "UQ_VoicePbxOrgs_OrgItemId", IsUnique = true)]
[Index("PbxTenantId", Name = "UQ_VoicePbxOrgs_TenantId", IsUnique = true)]
[Table("VoicePbxOrgs")]
public class VoicePbxOrgsEntity
{
    [Key]
    public int Id { get; set; }

    public int PbxTenantId { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("PbxTenantId")]
    [InverseProperty("VoicePbxOrgs")]
    public virtual PbxTenantsEntity PbxTenant { get; set; } = null!;
}
