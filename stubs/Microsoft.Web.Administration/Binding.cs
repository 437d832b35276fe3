// Stand-in for Microsoft.Web.Administration.Binding: a <binding> element, bindingInformation "ip:port:host"
// ("*" for all addresses), with the certificate hash kept as hex text.
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Binding : ConfigurationElement
{
    internal Binding(XElement element) : base(element) { }

    public string Protocol
    {
        get => (string?)Element.Attribute("protocol") ?? string.Empty;
        set => Element.SetAttributeValue("protocol", value);
    }

    public string BindingInformation
    {
        get => (string?)Element.Attribute("bindingInformation") ?? string.Empty;
        set => Element.SetAttributeValue("bindingInformation", value);
    }

    public string Host => Part(2) ?? string.Empty;

    /// <summary>Address and port of the binding; null when they don't parse.</summary>
    public IPEndPoint? EndPoint
    {
        get
        {
            var ip = Part(0);
            if (!int.TryParse(Part(1), out var port)) return null;
            if (string.IsNullOrEmpty(ip) || ip == "*") return new IPEndPoint(IPAddress.Any, port);
            return IPAddress.TryParse(ip.Trim('[', ']'), out var address) ? new IPEndPoint(address, port) : null;
        }
    }

    public byte[]? CertificateHash
    {
        get => (string?)Element.Attribute("certificateHash") is { Length: > 0 } hex ? Convert.FromHexString(hex) : null;
        set => Element.SetAttributeValue("certificateHash", value is null ? null : Convert.ToHexString(value));
    }

    public string CertificateStoreName
    {
        get => (string?)Element.Attribute("certificateStoreName") ?? string.Empty;
        set => Element.SetAttributeValue("certificateStoreName", value);
    }

    public SslFlags SslFlags
    {
        get => int.TryParse((string?)Element.Attribute("sslFlags"), out var flags) ? (SslFlags)flags : SslFlags.None;
        set => Element.SetAttributeValue("sslFlags", (int)value);
    }

    // The host part may itself hold no ':'; an IPv6 address is bracketed, so split from the right.
    private string? Part(int index)
    {
        var info = BindingInformation;
        var last = info.LastIndexOf(':');
        if (last < 0) return null;
        var middle = info.LastIndexOf(':', Math.Max(last - 1, 0));
        if (middle < 0) return null;
        return index switch
        {
            0 => info[..middle],
            1 => info[(middle + 1)..last],
            _ => info[(last + 1)..]
        };
    }
}
