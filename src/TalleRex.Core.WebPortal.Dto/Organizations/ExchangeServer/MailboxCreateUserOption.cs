namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum MailboxCreateUserOption
{
    CreateNew,
    ExistingUser,
}
