using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's authorization policy: the role guests get, what users may consent to, and whether
/// guests may sign up through self-service flows.
/// </summary>
public class AuthorizationPolicy
{
    public Guid GuestUserRoleId { get; set; }
    public AuthorizationPolicyUserConsent? UserConsent { get; set; }
    public bool EnableGuestSelfServiceSignUp { get; set; }
}
