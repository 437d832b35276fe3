/*
 * Empty settings type with no properties for MicrosoftOnlineServices.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MicrosoftOnlineServicesSettingsUi
    {

    }
}
