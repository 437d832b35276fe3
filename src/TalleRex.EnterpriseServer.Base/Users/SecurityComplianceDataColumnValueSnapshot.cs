namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The latest value of one security compliance column for an organization.
/// </summary>
public class SecurityComplianceDataColumnValueSnapshot
{
    public int ColumnId { get; set; }
    public string? ColumnName { get; set; }
    public string? Value { get; set; }
    public string? ShortDescription { get; set; }
    public string? LongDescription { get; set; }
    public DateTime LastUpdatedDate { get; set; }
}
