namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A directory user and the last time it logged on (null when it never did).
/// </summary>
public class UserWithLastLogonDate
{
    public string SamAccountName { get; set; }
    public string UserPrincipalName { get; set; }
    public DateTimeOffset? LastLogonDate { get; set; }
}
