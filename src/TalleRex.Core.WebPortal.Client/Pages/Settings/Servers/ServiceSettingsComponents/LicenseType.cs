namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// The SmarterMail 5.0 licence that the mail server settings editor offers and stores by name in "LicenseType". No part
/// names a licence, not even the editor's default (value 0), so none is offered.
/// </summary>
public enum LicenseType
{
}
