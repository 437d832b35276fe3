namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum EmailSecurityType
{
    Smtp,
    Outbound,
    Inbound,
}
