/*
 * Resolves provider types from assembly-qualified names by loading DLLs from the server's own
 * directory. It also reports whether a named provider, or every discoverable provider, is
 * installed. GetProviderType rewrites "TalleRex.Providers." names into "TalleRex.Core.Providers."
 * before loading. AllInstalled scans "TalleRex.Providers.Core." files and maps reported names back
 * to "TalleRex.Providers.". IsInstalled can skip all of this through an appSettings switch.
 */
using System.Configuration;
using System.Reflection;
using TalleRex.Base.Core.Web;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Helpers;

public class AutoDiscoveryHelper
{
    /// <summary>
    /// The constant's value is its own name, and it serves as the appSettings key.
    /// </summary>
    public const string DisableAutoDiscovery = nameof(DisableAutoDiscovery);

    public static BoolResult IsInstalled(string name)
    {
        Log.Log.WriteStart("IsInstalled started. Name:{0}", name);

        BoolResult result = new() { IsSuccess = true };

        try
        {
            // A missing or unparsable value counts as false, so discovery runs unless the key is
            // explicitly "true".
            if (!bool.TryParse(ConfigurationManager.AppSettings[DisableAutoDiscovery], out bool isAutoDiscoveryDisabled))
            {
                isAutoDiscoveryDisabled = false;
            }

            // When disabled, every name, including an empty one, reports as installed without
            // loading any assembly.
            if (isAutoDiscoveryDisabled)
            {
                result.Value = true;
            }
            else
            {
                // check if provider name is specified
                if (string.IsNullOrEmpty(name))
                {
                    result.IsSuccess = false;
                    result.ErrorCodes.Add("PROVIDER_NANE_IS_NOT_SPECIFIED");
                    return result;
                }

                // provider type
                Type providerType = GetProviderType(name);
                if (providerType == null)
                {
                    result.IsSuccess = false;
                    result.ErrorCodes.Add("CANNOT_CREATE_PROVIDER_INSTANCE");
                    result.Value = false;
                    return result;
                }

                // create provider instance
                HostingServiceProviderBase provider = (HostingServiceProviderBase)Activator.CreateInstance(providerType);
                result.Value = provider.IsInstalled();
                if (!result.Value)
                {
                    result.InfoMessages.Add(provider.NotInstalledErrorMessage());
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure from loading, construction or the provider's own IsInstalled lands here.
            // Value is left at its default.
            result.IsSuccess = false;
            result.ErrorCodes.Add("CANNOT_CREATE_PROVIDER_INSTANCE");
            Log.Log.WriteError(ex);
        }
        finally
        {
            // The end entry is also written for the early returns above.
            Log.Log.WriteEnd("IsInstalled ended. Name:{0}", name);
        }

        return result;
    }

    public static string GetServerVersion()
    {
        return TalleRex.Base.OS.Server.ShortVersion;
    }

    public static ServerConnectionInfoInstance GetServerInfo()
    {
        return ServerConnectionInfos.LocalServer;
    }

    public static Type GetProviderType(string assemblyQualifiedName)
    {
        // The assembly name is the second comma part. For example, "TalleRex.Providers.Web.Iis,
        // TalleRex.Providers.Web" yields type "TalleRex.Providers.Web.Iis" and assembly
        // "TalleRex.Providers.Web". With no comma, Take(2).Last() is the whole string, so the type
        // and assembly names are the same.
        string assemblyName = assemblyQualifiedName.Split(',').Take(2).Last().Trim();
        string typeName = assemblyQualifiedName.Split(',').First();
        if (!assemblyName.StartsWith("TalleRex.Core.Providers."))
        {
            assemblyName = assemblyName.Replace("TalleRex.Providers.", "TalleRex.Core.Providers.");
        }

        if (!typeName.StartsWith("TalleRex.Core.Providers."))
        {
            typeName = typeName.Replace("TalleRex.Providers.", "TalleRex.Core.Providers.");
        }
        // Only the directory of the executing assembly is searched, and the file name is the
        // assembly name plus ".dll".
        string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyName + ".dll");

        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        if (!File.Exists(path))
        {
            return null;
        }

        Assembly assembly = Assembly.LoadFrom(path);
        Type providerType = assembly.GetType(typeName);
        if (providerType == null)
        {
            // If the rewritten full name is not found, the simple name is matched instead, and the
            // first type with that Name in GetTypes order is used.
            string searchType = typeName.Split('.').Last();
            providerType = assembly.GetTypes().FirstOrDefault(o => o.Name == searchType);
        }

        return providerType;
    }

    public static InstalledProvider[] AllInstalled()
    {
        List<HostingServiceProviderBase> providers = [];

        // The file prefix here is "TalleRex.Providers.Core.", which differs from the
        // "TalleRex.Core.Providers." prefix that GetProviderType rewrites to.
        var dlls = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), $"*.dll");
        foreach (var dll in dlls)
        {
            string filename = Path.GetFileName(dll);
            if (filename.StartsWith("TalleRex.Providers.Core."))
            {
                var assebmly = Assembly.LoadFrom(dll);
                // Candidates must be concrete and have a public parameterless constructor. Each
                // one is instantiated and asked IsInstalled, and any exception from those calls
                // propagates to the caller.
                var typeProviders = assebmly.GetTypes()
                    .Where(t => typeof(HostingServiceProviderBase).IsAssignableFrom(t))
                    .Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    .Select(t => Activator.CreateInstance(t) as HostingServiceProviderBase)
                    .Where(p => p.IsInstalled());

                providers.AddRange(typeProviders);
            }
        }

        // Reported names swap "TalleRex.Providers.Core." for "TalleRex.Providers.", and each entry
        // carries the provider's default settings.
        return providers.Select(p => new InstalledProvider()
        {
            Provider = p.GetType().AssemblyQualifiedName.Replace("TalleRex.Providers.Core.", "TalleRex.Providers."),
            DefaultSettings = p.GetProviderDefaultSettings()
        }).ToArray();
    }
}
