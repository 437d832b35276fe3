using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The users read by one Graph users delta sync, and the delta link to pass back next time to get
/// only the changes since.
/// </summary>
public class UsersResponse
{
    public List<User> Users { get; set; } = new List<User>();
    public string DeltaLink { get; set; }
}
