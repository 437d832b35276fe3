namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One page of an organization's guest users and the count of all that match.
/// </summary>
public class GuestUsersPaged
{
    public int RecordsCount { get; set; }
    public GuestUser[] GuestUsersPage { get; set; }
}
