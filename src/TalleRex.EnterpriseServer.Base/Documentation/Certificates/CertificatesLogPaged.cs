namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// One page of a certificate's log with the total count.
/// </summary>
public class CertificatesLogPaged
{
    public int Count { get; set; }
    public CertificatesLog[] Items { get; set; }
}
