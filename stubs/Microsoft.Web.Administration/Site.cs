// Stand-in for Microsoft.Web.Administration.Site: a <site> element of system.applicationHost/sites.
// Start/Stop have no IIS to drive: they record the state in the element's "state" attribute.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Site : ConfigurationElement
{
    internal Site(XElement element) : base(element) { }

    public string Name
    {
        get => (string?)Element.Attribute("name") ?? string.Empty;
        set => Element.SetAttributeValue("name", value);
    }

    public long Id
    {
        get => long.TryParse((string?)Element.Attribute("id"), out var id) ? id : 0;
        set => Element.SetAttributeValue("id", value);
    }

    public BindingCollection Bindings => new(Path(Element, "bindings"));

    public ApplicationCollection Applications => new(Element);

    public ObjectState State => Enum.TryParse<ObjectState>((string?)Element.Attribute("state"), true, out var state) ? state : ObjectState.Started;

    public ObjectState Start()
    {
        Element.SetAttributeValue("state", nameof(ObjectState.Started));
        return ObjectState.Started;
    }

    public ObjectState Stop()
    {
        Element.SetAttributeValue("state", nameof(ObjectState.Stopped));
        return ObjectState.Stopped;
    }
}
