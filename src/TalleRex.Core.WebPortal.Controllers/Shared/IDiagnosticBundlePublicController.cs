namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.PublicLinks;

    /// <summary>
    /// Actions of the WebPortal server's DiagnosticBundlePublicController, called by the client through its proxy.
    /// </summary>
    public interface IDiagnosticBundlePublicController
    {
        Task<DiagnosticBundlePublicDownloadUi> GetDownload(String linkCode);
    }
}
