namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// Progress of a background push of a role template.
/// </summary>
public class UserRoleTemplatePushStatus
{
    public string PushId { get; set; }
    public UserRoleTemplatePushState State { get; set; }
    public int Total { get; set; }
    public int Done { get; set; }
    public string Error { get; set; }
    public DateTime Started { get; set; }
    public UserRoleTemplateApplyResult Result { get; set; }
}
