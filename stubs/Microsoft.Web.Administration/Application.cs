// Stand-in for Microsoft.Web.Administration.Application: an <application> element of a site.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Application : ConfigurationElement
{
    internal Application(XElement element) : base(element) { }

    public string Path
    {
        get => (string?)Element.Attribute("path") ?? string.Empty;
        set => Element.SetAttributeValue("path", value);
    }

    public string ApplicationPoolName
    {
        get => (string?)Element.Attribute("applicationPool") ?? string.Empty;
        set => Element.SetAttributeValue("applicationPool", value);
    }

    public VirtualDirectoryCollection VirtualDirectories => new(Element);
}
