namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>A certificate of a host that replication can authenticate with.</summary>
public class CertificateInfo
{
    public string Thumbprint { get; set; }
    public string Title { get; set; }
}
