/*
 * Attribute for component classes that lists the provider names each component can handle, passed
 * as any number of strings.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ServiceSettingsComponentAttribute : Attribute
{
    /// <summary>
    /// Providers names that this component can handle.
    /// </summary>
    public string[] ProvidersNames { get; set; }

    public ServiceSettingsComponentAttribute(params string[] providersNames)
    {
        ProvidersNames = providersNames;
    }
}
