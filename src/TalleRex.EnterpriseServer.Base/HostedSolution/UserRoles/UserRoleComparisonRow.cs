namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One setting of an organization's role compared with its template.
/// </summary>
public class UserRoleComparisonRow
{
    public string Field { get; set; }
    public UserRoleSettingKind Kind { get; set; }
    public string Label { get; set; }
    public string TemplateValue { get; set; }
    public string OrganizationValue { get; set; }
    public UserRoleComparisonStatus Status { get; set; }
    public string Reason { get; set; }
}
