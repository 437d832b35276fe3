namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>The sender lists of a protected domain.</summary>
public enum EmailSecurityListType
{
    Whitelist,
    Blacklist
}
