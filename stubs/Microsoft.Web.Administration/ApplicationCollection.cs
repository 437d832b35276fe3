// Stand-in for Microsoft.Web.Administration.ApplicationCollection: the <application> elements of a site.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ApplicationCollection : ConfigurationElementCollectionBase<Application>
{
    internal ApplicationCollection(XElement site) : base(site) { }

    protected override Application Wrap(XElement element) => new(element);

    protected override string ItemName => "application";

    /// <summary>The application at that path (ignoring case), or null.</summary>
    public Application? this[string path] => this.FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase));

    /// <summary>Adds an application whose root virtual directory maps to physicalPath.</summary>
    public Application Add(string path, string physicalPath)
    {
        var application = Add(CreateElement("application"));
        application.Path = path;
        application.VirtualDirectories.Add("/", physicalPath);
        return application;
    }
}
