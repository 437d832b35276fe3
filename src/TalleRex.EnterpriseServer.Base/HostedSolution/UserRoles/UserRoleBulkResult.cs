namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// The outcome for one account of a bulk user-role operation.
/// </summary>
public class UserRoleBulkResult
{
    public int AccountId { get; set; }
    public bool Success { get; set; }
    public string Message { get; set; }
    public List<string> Applied { get; set; }
    public List<string> Failed { get; set; }
    public List<string> Skipped { get; set; }
}
