namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// One page of a cursor-paged user search, with the cursor of the next page (null on the last).
/// </summary>
public class UserSearchResult
{
    public OrganizationUserSummary[] Users { get; set; }
    public string NextCursor { get; set; }
}
