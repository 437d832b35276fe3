// Stand-in for Microsoft.Web.Administration.ConfigurationElement: an XML element of the configuration file.
// There is no schema: an attribute reads back as bool when its text is true/false, else as its text;
// a missing attribute reads as the IIS schema default of the few enum/flag attributes callers read
// (as IIS gives enums: their number), else as an empty string.
using System.Globalization;
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public class ConfigurationElement
{
    internal ConfigurationElement(XElement element)
    {
        Element = element;
    }

    internal XElement Element { get; }

    public string ElementTagName => Element.Name.LocalName;

    private static readonly Dictionary<string, object> Defaults = new()
    {
        ["patternSyntax"] = 0,
        ["logicalGrouping"] = 0,
        ["matchType"] = 0,
        ["type"] = 0,
        ["redirectType"] = 301,
        ["negate"] = false,
        ["enabled"] = false,
        ["includeSubDomains"] = false,
        ["redirectHttpToHttps"] = false,
        ["preload"] = false,
        ["max-age"] = 0L
    };

    public object this[string attributeName]
    {
        get => GetAttributeValue(attributeName);
        set => SetAttributeValue(attributeName, value);
    }

    public object GetAttributeValue(string attributeName)
    {
        // Attribute names match ignoring case, as in IIS ("ScriptProcessor" reads scriptProcessor).
        var text = (string?)Element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, attributeName, StringComparison.OrdinalIgnoreCase));
        if (text is null) return Defaults.TryGetValue(attributeName, out var value) ? value : string.Empty;
        return bool.TryParse(text, out var flag) ? flag : text;
    }

    public void SetAttributeValue(string attributeName, object? value)
    {
        var text = value switch
        {
            null => null,
            bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
        Element.SetAttributeValue(attributeName, text);
    }

    /// <summary>The named child element, created when missing.</summary>
    public ConfigurationElement GetChildElement(string elementName) => new(Path(Element, elementName));

    public ConfigurationElementCollection GetCollection(string collectionName) => new(Path(Element, collectionName));

    /// <summary>The element's own items (a section's, or a scope's add elements).</summary>
    public ConfigurationElementCollection GetCollection() => new(Element);

    /// <summary>Finds or creates the element at a '/'-separated path below parent.</summary>
    internal static XElement Path(XElement parent, string path)
    {
        foreach (var name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            var child = parent.Element(name);
            if (child is null)
            {
                child = new XElement(name);
                parent.Add(child);
            }
            parent = child;
        }
        return parent;
    }
}
