/*
 * Gives the Windows settings component an injected IFileManagerController through the framework's
 * dependency injection.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    public partial class WindowsCommonSettings
    {
        [Inject] private IFileManagerController FileManagerController { get; set; }
    }
}
