/*
 * Lets a server service settings component apply its settings asynchronously, returning a bool.
 */
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;

public interface IBaseServiceSettingsComponent
{
    Task<bool> UpdateSettings();
}
