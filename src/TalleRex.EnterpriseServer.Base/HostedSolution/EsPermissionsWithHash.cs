namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A cloud folder's permissions with the hash of the set they were read from, so a save can tell whether they changed meanwhile.
/// </summary>
public class EsPermissionsWithHash
{
    public ESPermission[] Permissions { get; set; }
    public string Hash { get; set; }
}
