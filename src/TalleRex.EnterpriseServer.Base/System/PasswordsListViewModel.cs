namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// What a public passwords-list link shows (esOrganizationsOpen.GetPasswordsList): the passwords, or,
/// with a null list, the error that stopped loading them.
/// </summary>
public class PasswordsListViewModel
{
    public List<PasswordsAccessTokenViewDbModel>? Passwords { get; set; }
    public ErrorType ErrorType { get; set; }
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Set when the passwords of the list were reset; not shown to the portal.
    /// </summary>
    public bool PasswordsReset { get; set; }
}
