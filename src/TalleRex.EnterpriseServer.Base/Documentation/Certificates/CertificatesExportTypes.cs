namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// File formats that stored certificates can be exported to.
/// </summary>
public enum CertificatesExportTypes
{
    CrtFile,
    KeyFile,
    PemFile
}
