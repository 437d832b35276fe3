namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Entra ID directory role (or role template) as the panel lists it. RoleTemplateId is the
/// template the role is matched by; an empty Id marks a role the tenant lacks. Type names the
/// Graph type the role was built from.
/// </summary>
public class DirectoryRole
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string RoleTemplateId { get; set; }
    public string Type { get; set; }
}
