using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A guest (B2B) user of the tenant; SignInName is the invited address recovered from the #EXT# user principal name.
/// </summary>
public class GuestUser
{
    public Guid ObjectId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string EmailAddress { get; set; }
    public string SignInName { get; set; }
    public DateTime? WhenCreated { get; set; }
    public DateTimeOffset? LastSignInDateTime { get; set; }
    public bool? AccountEnabled { get; set; }
}
