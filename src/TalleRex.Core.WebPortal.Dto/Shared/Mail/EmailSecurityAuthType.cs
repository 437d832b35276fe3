namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

/// <summary>
/// What an e-mail security sign-in ticket is asked for: a domain's security report, or a mailbox by its
/// primary address. The server casts it to the provider's EmailSecurityUserRole (Domain, Email) by number.
/// </summary>
public enum EmailSecurityAuthType
{
    SecurityReport = 0,
    ByPrimaryEmail = 1
}
