// Stand-in for Microsoft.Web.Administration.ConfigurationElementCollectionBase<T>: the item elements
// of a collection element (every child except <clear>, <remove> and *Defaults elements).
using System.Collections;
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public abstract class ConfigurationElementCollectionBase<T> : ConfigurationElement, IEnumerable<T> where T : ConfigurationElement
{
    internal ConfigurationElementCollectionBase(XElement element) : base(element) { }

    protected abstract T Wrap(XElement element);

    /// <summary>Tag of the items when the collection element holds other children too (a site's applications).</summary>
    protected virtual string? ItemName => null;

    internal IEnumerable<XElement> Items => ItemName is { } name
        ? Element.Elements(name)
        : Element.Elements().Where(e =>
            e.Name.LocalName != "clear" && e.Name.LocalName != "remove" && !e.Name.LocalName.EndsWith("Defaults", StringComparison.Ordinal));

    public int Count => Items.Count();

    public T this[int index] => Wrap(Items.ElementAt(index));

    /// <summary>A new, detached element; Add puts it in the collection.</summary>
    public T CreateElement(string elementTagName) => Wrap(new XElement(elementTagName));

    public T Add(T element)
    {
        Element.Add(element.Element);
        return element;
    }

    public void Remove(T element) => element.Element.Remove();

    public void RemoveAt(int index) => Items.ElementAt(index).Remove();

    public void Clear()
    {
        foreach (var item in Items.ToList()) item.Remove();
    }

    public IEnumerator<T> GetEnumerator() => Items.ToList().Select(Wrap).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
