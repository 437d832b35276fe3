namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

/// <summary>
/// A warning about a role's OWN definition — discovered while evaluating a user, but NOT
/// user-attributed. Returned in <see cref="UserRoleComplianceResultUi.RoleWarnings"/>.
/// </summary>
public class UserRoleDefinitionWarningUi
{
    /// <summary>
    /// Identifies the role whose definition raised the warning. Kind, Target and DisplayName locate
    /// the setting inside that role.
    /// </summary>
    public int RoleId { get; set; }
    public string RoleName { get; set; }

    public UserRoleSettingKindUi Kind { get; set; }
    public string Target { get; set; }
    public string DisplayName { get; set; }

    public string Message { get; set; }
}
