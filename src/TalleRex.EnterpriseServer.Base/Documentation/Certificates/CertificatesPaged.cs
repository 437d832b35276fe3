namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// One page of certificates with the total count.
/// </summary>
public class CertificatesPaged
{
    public int Count { get; set; }
    public Certificate[] Items { get; set; }
}
