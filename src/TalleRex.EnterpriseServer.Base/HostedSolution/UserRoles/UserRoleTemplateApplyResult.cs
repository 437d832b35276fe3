namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// Outcome of applying (or previewing) a role template, per organization.
/// </summary>
public class UserRoleTemplateApplyResult
{
    public int TemplateId { get; set; }
    public string TemplateName { get; set; }
    public bool IsPreview { get; set; }
    public List<UserRoleTemplateOrgResult> Organizations { get; set; }
}
