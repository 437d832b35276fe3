namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// Role an email security (spam filter) user signs in with; the portal casts its auth type to it by
/// value. No caller names a member yet.
/// </summary>
public enum EmailSecurityUserRole
{
}
