// Stand-in for Microsoft.Web.Administration.Configuration: one configuration level of the XML file
// (server level, or a <location path="..."> element for a site path).
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Configuration
{
    private readonly XElement _root;
    private readonly string? _location;

    internal Configuration(XElement root, string? location)
    {
        _root = root;
        _location = location;
    }

    public ConfigurationSection GetSection(string sectionPath) => GetSection(sectionPath, _location);

    public ConfigurationSection GetSection(string sectionPath, string? locationPath)
    {
        var parent = _root;
        if (!string.IsNullOrEmpty(locationPath))
        {
            var path = locationPath.Trim('/');
            parent = _root.Elements("location").FirstOrDefault(l => string.Equals((string?)l.Attribute("path"), path, StringComparison.OrdinalIgnoreCase))
                     ?? Add(_root, new XElement("location", new XAttribute("path", path)));
        }
        return new ConfigurationSection(ConfigurationElement.Path(parent, sectionPath));
    }

    /// <summary>The paths of the file's &lt;location&gt; elements.</summary>
    public string[] GetLocationPaths() =>
        _root.Elements("location").Select(l => (string?)l.Attribute("path") ?? string.Empty).ToArray();

    /// <summary>Removes the &lt;location&gt; element of that path (ignoring case) with its sections.</summary>
    public void RemoveLocationPath(string locationPath)
    {
        var path = (locationPath ?? string.Empty).Trim('/');
        _root.Elements("location").Where(l => string.Equals((string?)l.Attribute("path"), path, StringComparison.OrdinalIgnoreCase)).Remove();
    }

    private static XElement Add(XElement parent, XElement child)
    {
        parent.Add(child);
        return child;
    }
}
