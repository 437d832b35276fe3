namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains;

/// <summary>
/// A bulk action that the domains page applies to the selected rows.
/// </summary>
public enum DomainAction
{
    CreateInstantAlias,
    DeleteInstantAlias,
    EnableDns,
    DisableDns,
    SuspendDns,
    ActivateDns,
    EnableEmailSecurity,
    DisableEmailSecurity
}
