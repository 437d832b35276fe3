namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>Role of an email security user: the administrator of a domain, or one mailbox.</summary>
public enum EmailSecurityUserRole
{
    Domain,
    Email
}
