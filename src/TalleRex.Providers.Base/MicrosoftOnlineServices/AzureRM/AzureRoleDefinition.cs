namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure role (RBAC) definition: its name and description.
/// </summary>
public class AzureRoleDefinition
{
    public string RoleName { get; set; }
    public string Decription { get; set; }
}
