namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// The management network adapter's configuration that the Hyper-V settings editor offers and stores by name in
/// "ManagementNicConfig". No part names a configuration (the editor parses the stored name, the provider reads
/// nothing of it), so none is offered and an unchosen one is stored empty.
/// </summary>
public enum ManageNicConfig
{
}
