namespace TalleRex.Core.WebPortal.Controllers.Documentation
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

    /// <summary>
    /// Actions of the WebPortal server's DocCertificatesController, called by the client through its proxy.
    /// </summary>
    public interface IDocCertificatesController
    {
        Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(DocCertificateTablePagedFilter filter);

        Task Delete(int id);

        Task Disable(int id);

        Task Enable(int id);

        Task Update(DocCertificateEditionModel model);

        Task Create(DocCertificateEditionModel model);

        Task<DocCertificateEditionModel> Get(int id);

        Task<string> GetPasswordValue(int id, PasswordRequestTypeUi passwordRequestType);

        Task<byte[]> GetCertificateValue(int id);

        Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter);

        Task<DocCertificateHistory[]> GetHistory(int id);

        Task<byte[]> GetValueByVersion(int id, string version);

        Task<AvailabilityStatus> GetAvailabilityStatus(int userId);

        Task<string> GetCertificateSerialNumber(byte[] cert);

        Task<byte[]> ExportCertificates(int[] ids, bool exportToCrt, bool exportToKey, bool exportToPem);

        Task<bool> CheckCertificatesAccess(int[] ids);
    }
}
