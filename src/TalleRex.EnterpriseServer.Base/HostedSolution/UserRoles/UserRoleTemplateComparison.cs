namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// An organization's role compared setting by setting with the template it came from.
/// </summary>
public class UserRoleTemplateComparison
{
    public int UserRoleId { get; set; }
    public string UserRoleName { get; set; }
    public int TemplateId { get; set; }
    public string TemplateName { get; set; }
    public DateTime? TemplateAppliedDate { get; set; }
    public bool MatchesTemplate { get; set; }
    public bool HasLocalChanges { get; set; }
    public int DifferencesCount { get; set; }
    public List<UserRoleComparisonRow> Rows { get; set; }
}
