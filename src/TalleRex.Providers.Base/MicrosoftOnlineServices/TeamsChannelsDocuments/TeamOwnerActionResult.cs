namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// Outcome of adding, keeping or removing one owner of a Teams team.
/// </summary>
public class TeamOwnerActionResult
{
    public string UserPrincipalName { get; set; }
    public bool Success { get; set; }
    public string Message { get; set; }
}
