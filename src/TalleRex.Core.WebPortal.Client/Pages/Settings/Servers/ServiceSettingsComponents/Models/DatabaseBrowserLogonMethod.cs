/*
 * Logon request methods for the database browser, named as HTTP verbs.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public enum DatabaseBrowserLogonMethod
{
    POST,
    GET,
}
