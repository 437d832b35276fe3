/*
 * Gives API controllers a per-request view of the provider settings sent in the "Settings" header,
 * and a way to get a hosting provider set up with them. The header's JSON is parsed once into a
 * string array, and that array builds the ServiceProviderSettings. GetProvider uses those settings
 * to find the provider type, asks the DI container for an instance, falls back to Activator, and
 * passes the same raw array to whichever instance it gets.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.Common;
using TalleRex.Providers.Base.Common;
using TalleRex.Core.Server.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.Server.Controllers;

public class ApiControllerBase : ControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Both caches fill on first use and are kept for the life of the controller instance, which
    /// ASP.NET Core normally creates once per request.
    /// </summary>
    private ServiceProviderSettings _providerSettings;
    private string[] _settings;

    protected ApiControllerBase(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    private string[] Settings
    {
        get
        {
            // This needs a live Request, so it can only be read while an action is running. The
            // header is deserialized once and the resulting array is reused by ProviderSettings
            // and by both SetSettings calls.
            return _settings ??= JsonConvert.DeserializeObject<ServiceProviderSettingsSoapHeader>(Request.Headers["Settings"]).Settings;
        }
    }

    protected virtual ServiceProviderSettings ProviderSettings
    {
        get
        {
            return _providerSettings ??= new(Settings);
        }
    }
    protected T GetProvider<T>()
    {
        // An explicit ProviderTypeInstance wins over the name. The name lookup returns null when
        // the provider's assembly file or type cannot be found next to the server binary.
        var providerType = ProviderSettings.ProviderTypeInstance
            ?? AutoDiscoveryHelper.GetProviderType(ProviderSettings.ProviderType);

        if (providerType == null)
        {
            throw new InvalidOperationException(
                $"Provider type '{ProviderSettings.ProviderType}' for service {ProviderSettings.ServiceID} " +
                $"({ProviderSettings.ProviderName}) could not be resolved on this server. " +
                $"Verify the provider assembly is deployed and the ProviderType is correct.");
        }

        // Prefer types registered in the server IoC container.
        // If missing, fall back to direct instantiation.
        if (_serviceProvider.GetService(providerType) is HostingServiceProviderBase provider)
        {
            // The container instance gets the same settings array as the fallback instance, so
            // both paths produce an equally configured provider.
            provider.SetSettings(Settings);
            // T is unconstrained, so the cast goes through object. It throws InvalidCastException
            // at runtime if T is not a type the provider can be cast to.
            return (T)(object)provider;
        }

        // Direct creation needs a public parameterless constructor. A type that does not derive
        // from HostingServiceProviderBase is rejected here with its full name in the message.
        if (Activator.CreateInstance(providerType) is not HostingServiceProviderBase fallbackProvider)
        {
            throw new InvalidOperationException(
                $"Provider type '{providerType.FullName}' for service {ProviderSettings.ServiceID} " +
                $"({ProviderSettings.ProviderName}) is not a {nameof(HostingServiceProviderBase)}.");
        }

        fallbackProvider.SetSettings(Settings);
        return (T)(object)fallbackProvider;
    }
}
