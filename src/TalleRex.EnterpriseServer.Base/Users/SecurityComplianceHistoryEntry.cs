namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// One change of a security compliance column's value for an organization.
/// </summary>
public class SecurityComplianceHistoryEntry
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int ColumnId { get; set; }
    public string? OldValue { get; set; }
    public string? NewValue { get; set; }
    public DateTime CreatedDate { get; set; }
}
