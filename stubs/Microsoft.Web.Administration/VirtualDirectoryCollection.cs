// Stand-in for Microsoft.Web.Administration.VirtualDirectoryCollection: the <virtualDirectory> elements of an application.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
{
    internal VirtualDirectoryCollection(XElement application) : base(application) { }

    protected override string ItemName => "virtualDirectory";

    protected override VirtualDirectory Wrap(XElement element) => new(element);

    public VirtualDirectory? this[string path] => this.FirstOrDefault(v => string.Equals(v.Path, path, StringComparison.OrdinalIgnoreCase));

    public VirtualDirectory Add(string path, string physicalPath)
    {
        var directory = Add(CreateElement("virtualDirectory"));
        directory.Path = path;
        directory.PhysicalPath = physicalPath;
        return directory;
    }
}
