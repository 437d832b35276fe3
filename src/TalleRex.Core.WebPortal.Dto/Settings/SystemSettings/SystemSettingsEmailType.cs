namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum SystemSettingsEmailType
{
    EntraApp,
    Smtp,
    Graph,
    SendGrid,
    OAuth2AzMailSettings,
    SmtpSettings,
    OAuth2GmailSettings,
}
