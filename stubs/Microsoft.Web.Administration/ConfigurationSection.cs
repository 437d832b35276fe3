// Stand-in for Microsoft.Web.Administration.ConfigurationSection: a section element of the XML file.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ConfigurationSection : ConfigurationElement
{
    internal ConfigurationSection(XElement element) : base(element) { }
}
