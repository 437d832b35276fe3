// Stand-in for Microsoft.Web.Administration.ApplicationPool: an <add> element of system.applicationHost/applicationPools.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ApplicationPool : ConfigurationElement
{
    internal ApplicationPool(XElement element) : base(element) { }

    public string Name
    {
        get => (string?)Element.Attribute("name") ?? string.Empty;
        set => Element.SetAttributeValue("name", value);
    }

    public string ManagedRuntimeVersion
    {
        get => (string?)Element.Attribute("managedRuntimeVersion") ?? string.Empty;
        set => Element.SetAttributeValue("managedRuntimeVersion", value);
    }

    public ApplicationPoolProcessModel ProcessModel => new(Path(Element, "processModel"));
}
