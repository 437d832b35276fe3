// Stand-in for Microsoft.Web.Administration.ApplicationPoolProcessModel: the <processModel> element of a pool.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ApplicationPoolProcessModel : ConfigurationElement
{
    internal ApplicationPoolProcessModel(XElement element) : base(element) { }

    public bool LoadUserProfile
    {
        get => bool.TryParse((string?)Element.Attribute("loadUserProfile"), out var load) && load;
        set => SetAttributeValue("loadUserProfile", value);
    }

    public string UserName
    {
        get => (string?)Element.Attribute("userName") ?? string.Empty;
        set => Element.SetAttributeValue("userName", value);
    }

    public string Password
    {
        get => (string?)Element.Attribute("password") ?? string.Empty;
        set => Element.SetAttributeValue("password", value);
    }

    public ProcessModelIdentityType IdentityType
    {
        get => Enum.TryParse<ProcessModelIdentityType>((string?)Element.Attribute("identityType"), true, out var type) ? type : ProcessModelIdentityType.ApplicationPoolIdentity;
        set => Element.SetAttributeValue("identityType", value.ToString());
    }
}
