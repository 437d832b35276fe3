namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name, at the
/// numbers of the provider's ExchangeOOFState, which the server's mapper casts to and from.
/// </summary>
public enum MailboxOutOfOfficeState
{
    Disabled,
    Enabled,
    Scheduled,
}
