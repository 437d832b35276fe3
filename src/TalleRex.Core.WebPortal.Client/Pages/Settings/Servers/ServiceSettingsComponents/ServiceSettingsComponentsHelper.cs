using System.Reflection;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Finds the settings component that serves a provider: the component class of this assembly
/// whose <see cref="ServiceSettingsComponentAttribute"/> names the provider.
/// </summary>
public static class ServiceSettingsComponentsHelper
{
    /// <summary>
    /// The component type for the provider's editor control name, or null when no component
    /// names it.
    /// </summary>
    public static Type? GetProvider(string providerName)
    {
        return typeof(ServiceSettingsComponentsHelper).Assembly.GetTypes()
            .FirstOrDefault(type => type.GetCustomAttribute<ServiceSettingsComponentAttribute>()?.ProvidersNames
                .Contains(providerName, StringComparer.OrdinalIgnoreCase) == true);
    }
}
