// Stand-in for Microsoft.Web.Administration.ConfigurationElementCollection: a collection of untyped elements.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ConfigurationElementCollection : ConfigurationElementCollectionBase<ConfigurationElement>
{
    internal ConfigurationElementCollection(XElement element) : base(element) { }

    protected override ConfigurationElement Wrap(XElement element) => new(element);
}
