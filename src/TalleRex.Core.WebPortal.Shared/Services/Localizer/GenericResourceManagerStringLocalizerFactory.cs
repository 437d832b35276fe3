/*
 * Builds ResourceManagerStringLocalizer instances, one per resource base name, either for a type
 * or for a base name and assembly pair. The base name is the assembly's root namespace, then the
 * resources folder, then the type's full name with the root namespace removed. The resources
 * folder comes from ResourceLocationAttribute or from the configured ResourcesPath, with path
 * separators turned into dots. Unless UseGenericResources is set, a name is cut at its first
 * backtick, so every closed form of a generic type shares its definition's resources. Localizers
 * stay cached for the factory's lifetime and share one resource-names cache.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TalleRex.Core.WebPortal.Shared.Services.Localizer;

public class GenericResourceManagerStringLocalizerFactory : IStringLocalizerFactory
{
    private readonly IResourceNamesCache _resourceNamesCache = new ResourceNamesCache();
    /// <summary>
    /// Keys are plain base names for type requests and "B=…,L=…" strings for name/location
    /// requests, so the two kinds never collide.
    /// </summary>
    private readonly ConcurrentDictionary<string, ResourceManagerStringLocalizer> _localizerCache = new();

    private readonly string _resourcesRelativePath;
    private readonly ILoggerFactory _loggerFactory;
    private readonly bool _useGenericResources;

    public GenericResourceManagerStringLocalizerFactory(IOptions<GenericLocalizationOptions> localizationOptions, ILoggerFactory loggerFactory)
    {
        if (localizationOptions == null)
            throw new ArgumentNullException(nameof(localizationOptions));

        if (loggerFactory == null)
            throw new ArgumentNullException(nameof(loggerFactory));

        _resourcesRelativePath = localizationOptions.Value.ResourcesPath ?? string.Empty;
        _useGenericResources = localizationOptions.Value.UseGenericResources;
        _loggerFactory = loggerFactory;

        if (!string.IsNullOrEmpty(_resourcesRelativePath))
        {
            // "Resources/Shared" becomes "Resources.Shared."; the trailing dot lets the folder sit
            // directly before a type's relative name.
            _resourcesRelativePath = _resourcesRelativePath.Replace(Path.AltDirectorySeparatorChar, '.')
                .Replace(Path.DirectorySeparatorChar, '.') + ".";
        }
    }

    protected virtual string GetResourcePrefix(TypeInfo typeInfo)
    {
        if (typeInfo == null)
            throw new ArgumentNullException(nameof(typeInfo));

        return GetResourcePrefix(typeInfo, GetRootNamespace(typeInfo.Assembly), GetResourcePath(typeInfo.Assembly));
    }

    protected virtual string GetResourcePrefix(TypeInfo typeInfo, string baseNamespace, string resourcesRelativePath)
    {
        if (typeInfo == null)
            throw new ArgumentNullException(nameof(typeInfo));

        if (string.IsNullOrEmpty(baseNamespace))
            throw new ArgumentNullException(nameof(baseNamespace));

        if (string.IsNullOrEmpty(typeInfo.FullName))
            throw new ArgumentException($"Type '{typeInfo}' must have a non-null type name.");

        // With no resources folder the full type name is used as is, even when its namespace lies
        // outside baseNamespace.
        if (string.IsNullOrEmpty(resourcesRelativePath))
            return typeInfo.FullName;

        // Root "App", folder "Resources." and type "App.Pages.Home" give
        // "App.Resources.Pages.Home".
        return $"{baseNamespace}.{resourcesRelativePath}{TrimPrefix(typeInfo.FullName, baseNamespace + ".")}";
    }

    protected virtual string GetResourcePrefix(string baseResourceName, string baseNamespace)
    {
        if (string.IsNullOrEmpty(baseResourceName))
            throw new ArgumentNullException(nameof(baseResourceName));

        if (string.IsNullOrEmpty(baseNamespace))
            throw new ArgumentNullException(nameof(baseNamespace));

        // baseNamespace doubles as an assembly name here; Assembly.Load throws when no such
        // assembly can be found.
        var assemblyName = new AssemblyName(baseNamespace);
        var assembly = Assembly.Load(assemblyName);

        var rootNamespace = GetRootNamespace(assembly);
        var resourcesPath = GetResourcePath(assembly);

        // Unlike the TypeInfo overload, this always adds the root namespace, so an empty folder
        // gives "Root." plus the trimmed name.
        baseResourceName = $"{rootNamespace}.{resourcesPath}{TrimPrefix(baseResourceName, baseNamespace + ".")}";

        return baseResourceName;
    }

    public IStringLocalizer Create(Type resourceSource)
    {
        if (resourceSource == null)
            throw new ArgumentNullException(nameof(resourceSource));

        var typeInfo = resourceSource.GetTypeInfo();
        var baseName = GetResourcePrefix(typeInfo);

        // The cut comes after the prefix is built, so the cache key is the already cut name.
        if (!_useGenericResources
            && baseName.Contains('`'))
            baseName = baseName.Split('`').First();

        var assembly = typeInfo.Assembly;

        // Under contention GetOrAdd may run the factory more than once, but only one localizer is
        // stored and returned.
        return _localizerCache.GetOrAdd(baseName, _ => CreateResourceManagerStringLocalizer(assembly, baseName));
    }

    public IStringLocalizer Create(string baseName, string location)
    {
        if (baseName == null)
            throw new ArgumentNullException(nameof(baseName));

        if (location == null)
            throw new ArgumentNullException(nameof(location));

        if (!_useGenericResources
            && baseName.Contains('`'))
            baseName = baseName.Split('`').First();

        // The key uses the requested name; the full prefixed name is computed only when the entry
        // is first created.
        return _localizerCache.GetOrAdd($"B={baseName},L={location}", _ =>
        {
            var assemblyName = new AssemblyName(location);
            var assembly = Assembly.Load(assemblyName);

            // location names both the assembly to load and the namespace trimmed from baseName.
            baseName = GetResourcePrefix(baseName, location);

            return CreateResourceManagerStringLocalizer(assembly, baseName);
        });
    }

    protected virtual ResourceManagerStringLocalizer CreateResourceManagerStringLocalizer(Assembly assembly, string baseName)
    {
        return new ResourceManagerStringLocalizer(
            new System.Resources.ResourceManager(baseName, assembly),
            assembly,
            baseName,
            _resourceNamesCache,
            _loggerFactory.CreateLogger<ResourceManagerStringLocalizer>()
        );
    }

    protected virtual string GetResourcePrefix(string location, string baseName, string resourceLocation)
    {
        // Location "App", base name "App.Pages.Home" and resource location "Resources." give
        // "App.Resources.Pages.Home".
        return location + "." + resourceLocation + TrimPrefix(baseName, location + ".");
    }

    protected virtual ResourceLocationAttribute? GetResourceLocationAttribute(Assembly assembly)
    {
        return assembly.GetCustomAttribute<ResourceLocationAttribute>();
    }

    protected virtual RootNamespaceAttribute? GetRootNamespaceAttribute(Assembly assembly)
    {
        return assembly.GetCustomAttribute<RootNamespaceAttribute>();
    }

    private string GetRootNamespace(Assembly assembly)
    {
        var rootNamespaceAttribute = GetRootNamespaceAttribute(assembly);

        // Without RootNamespaceAttribute, the assembly's simple name serves as the root namespace.
        return rootNamespaceAttribute != null ? rootNamespaceAttribute.RootNamespace : assembly.GetName().Name!;
    }

    private string GetResourcePath(Assembly assembly)
    {
        var resourceLocationAttribute = GetResourceLocationAttribute(assembly);
        // The attribute's location gets its trailing dot here, while the configured path already
        // got one in the constructor.
        var path = (resourceLocationAttribute == null) ? _resourcesRelativePath : (resourceLocationAttribute.ResourceLocation + ".");

        return path.Replace(Path.DirectorySeparatorChar, '.').Replace(Path.AltDirectorySeparatorChar, '.');
    }

    private static string TrimPrefix(string name, string prefix)
    {
        // Ordinal, case-sensitive match; a name outside the prefix is returned whole.
        return name.StartsWith(prefix, StringComparison.Ordinal) ? name[prefix.Length..] : name;
    }
}
