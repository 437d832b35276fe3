using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// Service that esCertificatesController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface ICertificatesController
{
    CertificatesPaged GetCertificatesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess);

    Task<int> GetActiveCertificatesCountByUserId(int userId);

    int AddCertificate(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, byte[] cert, string password);

    void DeleteCertificate(int id);

    void DisableCertificate(int id);

    void EnableCertificate(int id);

    Base.Documentation.Certificates.Certificate GetCertificateById(int id);

    CertificateHistory[] GetCertificatesHistory(int id);

    void UpdateCertificate(int certificateId, string description, bool isPrivate, int userId, DateTime createdDate, DateTime updatedDate, int updatedBy, byte[] cert, string password);

    void UpdateCertificateWithTags(int certificateId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, byte[] cert, string password);

    byte[] GetCertificateValueById(int id);

    string GetPasswordValueById(int id, PasswordRequestType passwordRequestType);

    byte[] GetCertificateValueByIdVersion(int id, string version);

    void SetRequiresAuthorization(List<int> ids, bool required);

    bool CheckCertificatesAccess(int[] ids);
}
