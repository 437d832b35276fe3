using TalleRex.EnterpriseServer.Base.Documentation.Certificates;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// Service that esCertificatesController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface ICertificatesLogController
{
    CertificatesLogPaged GetCertificatesLogPaged(int certificateId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
}
