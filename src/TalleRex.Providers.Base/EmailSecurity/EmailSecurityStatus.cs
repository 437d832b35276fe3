namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// Outcome of an email security (spam filter) call: done, or refused because the item is still in use.
/// </summary>
public enum EmailSecurityStatus
{
    Success,
    InUse
}
