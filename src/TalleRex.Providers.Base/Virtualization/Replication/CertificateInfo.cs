namespace TalleRex.Providers.Base.Virtualization.Replication;

public class CertificateInfo
{
    public string Thumbprint { get; set; }
    public string Title { get; set; }
}
