namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// An Entra ID role granted by a privileged access request, with its name and settings as they were at request time.
/// </summary>
public class PamRequestEntraRole
{
    public int Id { get; set; }
    public int PamRequestId { get; set; }
    public string RoleId { get; set; }
    public string DisplayNameHistory { get; set; }
    public bool RequiredAuthenticationHistory { get; set; }
    public DateTimeOffset? EndDateTime { get; set; }
}
