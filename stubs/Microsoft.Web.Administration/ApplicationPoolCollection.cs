// Stand-in for Microsoft.Web.Administration.ApplicationPoolCollection: the <add> elements of system.applicationHost/applicationPools.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
{
    internal ApplicationPoolCollection(XElement element) : base(element) { }

    protected override ApplicationPool Wrap(XElement element) => new(element);

    /// <summary>The pool of that name (ignoring case), or null (also for a null name).</summary>
    public ApplicationPool? this[string? name] => this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

    public ApplicationPool Add(string name)
    {
        var pool = Add(CreateElement("add"));
        pool.Name = name;
        return pool;
    }
}
