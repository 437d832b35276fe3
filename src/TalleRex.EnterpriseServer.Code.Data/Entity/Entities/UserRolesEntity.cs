/*
 * Maps the UserRoles table, the parent of the UserRole* child entities. Each row holds one role's
 * profile settings, flags and optional ids, and each collection holds the children whose
 * UserRoleId equals this Id. EF Core pairs each collection with the child's UserRole reference, so
 * children added to a collection are inserted with that key on save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Non-unique indexes on three nullable ids, so lookups by org item, owner or template can seek
/// instead of scan; nulls are allowed and may repeat.
/// </summary>
[Index(nameof(OrgItemId), Name = "IX_UserRoles_OrgItemId")]
[Index(nameof(OwnerUserId), Name = "IX_UserRoles_OwnerUserId")]
[Index(nameof(TemplateId), Name = "IX_UserRoles_TemplateId")]
[Table("UserRoles")]
public class UserRolesEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [StringLength(50)]
    public string JobTitle { get; set; }

    [StringLength(50)]
    public string Department { get; set; }

    /// <summary>
    /// The nullable ids below have no navigation in this class; null means no value is set.
    /// </summary>
    public int? LocationId { get; set; }

    public int? ServiceLevelId { get; set; }

    public int? OrgItemId { get; set; }

    /// <summary>
    /// Each bool in this class maps to a non-nullable bit column, so a new role starts with all of
    /// them false until they are set.
    /// </summary>
    public bool IsVip { get; set; }

    public bool SendPasswordRequestToEmail { get; set; }

    public bool SendPasswordRequestToMobile { get; set; }

    public bool PasswordNeverExpired { get; set; }

    public bool UserMustChangePassword { get; set; }

    public bool SavePassword { get; set; }

    public bool ExcludeFromInactivityReport { get; set; }

    public bool ExcludeFromMailchimpSyncing { get; set; }

    public bool NewAzureAdUser { get; set; }

    public bool ExcludeFromMfaCompliance { get; set; }

    public bool ExcludeFromMailboxLogonBlocking { get; set; }

    public int? MailboxType { get; set; }

    public int? DeclaimerId { get; set; }

    public int? EmailSignatureId { get; set; }

    public int? ReplySignatureId { get; set; }

    public bool BlockLocalSignatures { get; set; }

    public int? DeviceProfileOverride { get; set; }

    public bool AutoRenewPassword { get; set; }

    public int? OwnerUserId { get; set; }

    public int? TemplateId { get; set; }

    /// <summary>
    /// Uses the SQL Server datetime type rather than datetime2, which stores times at about 3 ms
    /// precision and cannot hold dates before 1753.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? TemplateAppliedDate { get; set; }

    [StringLength(64)]
    public string TemplateAppliedHash { get; set; }

    public bool AllowOrgSelfService { get; set; }

    /// <summary>
    /// nameof returns only the member name, so this attribute yields the string UserRole, which EF
    /// Core resolves on the collection's element type, here UserRoleAssignmentsEntity; the same
    /// holds for the other collections below.
    /// </summary>
    [InverseProperty(nameof(UserRoleFullAccessUsersEntity.UserRole))]
    public virtual ICollection<UserRoleAssignmentsEntity> UserRoleAssignments { get; set; } = new List<UserRoleAssignmentsEntity>();

    /// <summary>
    /// Each collection starts as an empty List, so code can add children to a new role without a
    /// null check; virtual lets lazy-loading proxies override it when they are enabled.
    /// </summary>
    [InverseProperty(nameof(UserRoleDListsEntity.UserRole))]
    public virtual ICollection<UserRoleDListsEntity> UserRoleDLists { get; set; } = new List<UserRoleDListsEntity>();

    [InverseProperty(nameof(UserRoleFullAccessUsersEntity.UserRole))]
    public virtual ICollection<UserRoleFullAccessUsersEntity> UserRoleFullAccessUsers { get; set; } = new List<UserRoleFullAccessUsersEntity>();

    [InverseProperty(nameof(UserRoleFullAccessUsersEntity.UserRole))]
    public virtual ICollection<UserRoleGroupsEntity> UserRoleGroups { get; set; } = new List<UserRoleGroupsEntity>();

    [InverseProperty(nameof(UserRoleFullAccessUsersEntity.UserRole))]
    public virtual ICollection<UserRoleLicensesEntity> UserRoleLicenses { get; set; } = new List<UserRoleLicensesEntity>();

    [InverseProperty(nameof(UserRoleMicrosoft365GroupsEntity.UserRole))]
    public virtual ICollection<UserRoleMicrosoft365GroupsEntity> UserRoleMicrosoft365Groups { get; set; } = new List<UserRoleMicrosoft365GroupsEntity>();

    [InverseProperty(nameof(UserRoleRdsCollectionsEntity.UserRole))]
    public virtual ICollection<UserRoleRdsCollectionsEntity> UserRoleRdsCollections { get; set; } = new List<UserRoleRdsCollectionsEntity>();

    [InverseProperty(nameof(UserRoleSendAsUsersEntity.UserRole))]
    public virtual ICollection<UserRoleSendAsUsersEntity> UserRoleSendAsUsers { get; set; } = new List<UserRoleSendAsUsersEntity>();

    [InverseProperty(nameof(UserRoleSendOnBehalfUsersEntity.UserRole))]
    public virtual ICollection<UserRoleSendOnBehalfUsersEntity> UserRoleSendOnBehalfUsers { get; set; } = new List<UserRoleSendOnBehalfUsersEntity>();

    [InverseProperty(nameof(UserRoleShareFoldersEntity.UserRole))]
    public virtual ICollection<UserRoleShareFoldersEntity> UserRoleShareFolders { get; set; } = new List<UserRoleShareFoldersEntity>();

    [InverseProperty(nameof(UserRoleSharePointPermissionsEntity.UserRole))]
    public virtual ICollection<UserRoleSharePointPermissionsEntity> UserRoleSharePointPermissions { get; set; } = new List<UserRoleSharePointPermissionsEntity>();

    /// <summary>
    /// Holds the child rows whose UserRoleId matches; EF Core fills it only when loaded by Include,
    /// explicit loading or lazy loading.
    /// </summary>
    [InverseProperty(nameof(UserRoleIntuneAppsOrgsEntity.UserRole))]
    public virtual ICollection<UserRoleIntuneAppsOrgsEntity> UserRoleIntuneAppsOrgs { get; set; } = new List<UserRoleIntuneAppsOrgsEntity>();
}
