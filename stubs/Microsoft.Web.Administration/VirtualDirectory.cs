// Stand-in for Microsoft.Web.Administration.VirtualDirectory: a <virtualDirectory> element of an application.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class VirtualDirectory : ConfigurationElement
{
    internal VirtualDirectory(XElement element) : base(element) { }

    public string Path
    {
        get => (string?)Element.Attribute("path") ?? string.Empty;
        set => Element.SetAttributeValue("path", value);
    }

    public string PhysicalPath
    {
        get => (string?)Element.Attribute("physicalPath") ?? string.Empty;
        set => Element.SetAttributeValue("physicalPath", value);
    }
}
