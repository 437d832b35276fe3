namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A security compliance measure tracked per organization, with the texts shown for it.
/// </summary>
public class SecurityComplianceDataColumn
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? ShortDescription { get; set; }
    public string? LongDescription { get; set; }
    public bool IsActive { get; set; }
}
