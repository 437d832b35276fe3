namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A user field that searches and projections can name.
/// </summary>
public class UserFieldInfo
{
    public string Name { get; set; }
}
