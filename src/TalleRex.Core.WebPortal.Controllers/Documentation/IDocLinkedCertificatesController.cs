namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;

    /// <summary>
    /// Actions of the WebPortal server's DocLinkedCertificatesController, called by the client through its proxy.
    /// </summary>
    public interface IDocLinkedCertificatesController
    {
        Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter);

        Task LinkCertificates(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] certificates);

        Task UnlinkCertificate(int userId, int linkedItemId, DocTagType linkedItemType, int certificateId);
    }
}
