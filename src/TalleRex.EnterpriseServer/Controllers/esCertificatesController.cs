using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Documentation.Certificate;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esCertificates: holds the services that esCertificates hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esCertificatesController
{
    private readonly ICertificatesController _certificatesController;
    private readonly ICertificatesLogController _certificatesLogController;
    private readonly ICertificateExportController _certificateExportController;

    public esCertificatesController(ICertificatesController certificatesController, ICertificatesLogController certificatesLogController, ICertificateExportController certificateExportController)
    {
        _certificatesController = certificatesController;
        _certificatesLogController = certificatesLogController;
        _certificateExportController = certificateExportController;
    }

    public CertificatesPaged GetCertificatesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess) => _certificatesController.GetCertificatesPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tags, showDeleted, fillUserAccess);

    public Task<int> GetActiveCertificatesCountByUserId(int userId) => _certificatesController.GetActiveCertificatesCountByUserId(userId);

    public int AddCertificate(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, byte[] cert, string password) => _certificatesController.AddCertificate(description, isPrivate, userId, tagTypes, linkedItemType, createdDate, updatedDate, createdBy, updatedBy, cert, password);

    public void DeleteCertificate(int id) => _certificatesController.DeleteCertificate(id);

    public void DisableCertificate(int id) => _certificatesController.DisableCertificate(id);

    public void EnableCertificate(int id) => _certificatesController.EnableCertificate(id);

    public Certificate GetCertificateById(int id) => _certificatesController.GetCertificateById(id);

    public CertificateHistory[] GetCertificatesHistory(int id) => _certificatesController.GetCertificatesHistory(id);

    public void UpdateCertificate(int certificateId, string description, bool isPrivate, int userId, DateTime createdDate, DateTime updatedDate, int updatedBy, byte[] cert, string password) => _certificatesController.UpdateCertificate(certificateId, description, isPrivate, userId, createdDate, updatedDate, updatedBy, cert, password);

    public void UpdateCertificateWithTags(int certificateId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, byte[] cert, string password) => _certificatesController.UpdateCertificateWithTags(certificateId, description, isPrivate, selectedTags, updatedBy, cert, password);

    public CertificatesLogPaged GetCertificatesLogPaged(int certificateId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _certificatesLogController.GetCertificatesLogPaged(certificateId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public byte[] GetCertificateValueById(int id) => _certificatesController.GetCertificateValueById(id);

    public string GetPasswordValueById(int id, PasswordRequestType passwordRequestType) => _certificatesController.GetPasswordValueById(id, passwordRequestType);

    public byte[] GetCertificateValueByIdVersion(int id, string version) => _certificatesController.GetCertificateValueByIdVersion(id, version);

    public void SetRequiresAuthorization(List<int> ids, bool required) => _certificatesController.SetRequiresAuthorization(ids, required);

    public byte[] ExportCertificates(int[] ids, CertificatesExportTypes[] types) => _certificateExportController.ExportCertificates(ids, types);

    public bool CheckCertificatesAccess(int[] ids) => _certificatesController.CheckCertificatesAccess(ids);
}
