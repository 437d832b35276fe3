// Stand-in for Microsoft.Web.Administration.BindingCollection: the <binding> elements of a site.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class BindingCollection : ConfigurationElementCollectionBase<Binding>
{
    internal BindingCollection(XElement element) : base(element) { }

    protected override Binding Wrap(XElement element) => new(element);

    public Binding Add(string bindingInformation, string bindingProtocol)
    {
        var binding = CreateElement("binding");
        binding.Protocol = bindingProtocol;
        binding.BindingInformation = bindingInformation;
        return Add(binding);
    }

    /// <summary>An https binding with the certificate of that hash in that store.</summary>
    public Binding Add(string bindingInformation, byte[] certificateHash, string certificateStoreName)
        => Add(bindingInformation, certificateHash, certificateStoreName, SslFlags.None);

    public Binding Add(string bindingInformation, byte[] certificateHash, string certificateStoreName, SslFlags sslFlags)
    {
        var binding = Add(bindingInformation, "https");
        binding.CertificateHash = certificateHash;
        binding.CertificateStoreName = certificateStoreName;
        binding.SslFlags = sslFlags;
        return binding;
    }
}
