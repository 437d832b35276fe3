namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// One value of a security compliance column and how many of the organizations asked about have it.
/// </summary>
public class SecurityComplianceFacet
{
    public int ColumnId { get; set; }
    public string? Value { get; set; }
    public int Count { get; set; }
}
