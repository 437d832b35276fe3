namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// A security group of the partner tenant and the GDAP roles it is given on the customer.
/// </summary>
public class GdapAccessAssignment
{
    public string SecurityGroupId { get; set; }
    public string SecurityGroupName { get; set; }
    public string[] RoleDefinitionsIds { get; set; } = [];
}
