namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// A security group of a GDAP policy and the Entra role definitions it is given.
/// </summary>
public class GdapAccessAssignmentUi
{
    public string SecurityGroupId { get; set; }
    public string SecurityGroupName { get; set; }
    public string[] RoleDefinitionsIds { get; set; } = [];
}
