namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// How selected mailboxes (by user principal name) are converted: a new password when ResetPassword
/// is set, whether they are hidden, signed out and taken out of all groups, and at most one address
/// that gets full access, with or without automapping.
/// </summary>
public class ConvertMailboxOptions
{
    public string[] UserPrincipalNames { get; set; } = [];
    public bool ResetPassword { get; set; }
    public string Password { get; set; }
    public bool HideFromGlobalAddressLists { get; set; }
    public bool DisableSignIn { get; set; }
    public bool RemoveFromAllGroups { get; set; }
    public string AddressForFullAccessWithAutomapping { get; set; }
    public string AddressForFullAccessWithoutAutomapping { get; set; }
}
