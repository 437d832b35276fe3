namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A guest (B2B) user of the tenant. SignInName is the guest's own address, read back from the
/// "#EXT#" user principal name; ExpirationTime is null when the guest does not expire.
/// </summary>
public class GuestUser
{
    public Guid ObjectId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string EmailAddress { get; set; }
    public string SignInName { get; set; }
    public DateTime? WhenCreated { get; set; }
    public DateTime? ExpirationTime { get; set; }
    public DateTimeOffset? LastSignInDateTime { get; set; }
    public bool? AccountEnabled { get; set; }
}
