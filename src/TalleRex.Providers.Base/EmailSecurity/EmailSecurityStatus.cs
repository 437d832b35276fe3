namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>Status of an email security operation; InUse when the domain or address is already taken.</summary>
public enum EmailSecurityStatus
{
    Success,
    InUse
}
