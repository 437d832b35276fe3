// Stand-in for Microsoft.Web.Administration.SiteCollection: the <site> elements of system.applicationHost/sites.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class SiteCollection : ConfigurationElementCollectionBase<Site>
{
    internal SiteCollection(XElement element) : base(element) { }

    protected override Site Wrap(XElement element) => new(element);

    /// <summary>The site of that name (ignoring case), or null.</summary>
    public Site? this[string name] => this.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>Adds a site with one binding and a root application whose root virtual directory is physicalPath.</summary>
    public Site Add(string name, string protocol, string bindingInformation, string physicalPath)
    {
        var site = CreateElement("site");
        site.Name = name;
        site.Id = this.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1;
        Add(site);
        site.Bindings.Add(bindingInformation, protocol);
        site.Applications.Add("/", physicalPath);
        return site;
    }
}
