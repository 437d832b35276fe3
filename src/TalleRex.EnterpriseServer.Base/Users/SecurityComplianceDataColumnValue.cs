namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The value of one security compliance column for one organization.
/// </summary>
public class SecurityComplianceDataColumnValue
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int ColumnId { get; set; }
    public string? Value { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
}
