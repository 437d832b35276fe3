namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum MailFormatUi
{
    Html,
    PlainText,
    Both,
    Text,
}
