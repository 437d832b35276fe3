namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// One page of an organization's Teams users and the count of all that match.
/// </summary>
public class TeamsUsersPaged
{
    public int RecordsCount { get; set; }
    public TeamsUser[] PageUsers { get; set; }
}
