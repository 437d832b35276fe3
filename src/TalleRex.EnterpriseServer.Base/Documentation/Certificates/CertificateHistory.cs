namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// One stored version of a certificate and its validity.
/// </summary>
public class CertificateHistory
{
    public string Version { get; set; }
    public DateTime? Updated { get; set; }
    public bool? Enabled { get; set; }
    public DateTime? Expires { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? NotBefore { get; set; }
    public string RecoveryLevel { get; set; }
}
