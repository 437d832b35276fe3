namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Devices;

    /// <summary>
    /// Actions of the WebDavPortal server's DiagnosticBundleDownloadController, called by the client through its proxy.
    /// </summary>
    public interface IDiagnosticBundleDownloadController
    {
        Task<DiagnosticBundleDownloadDto> GetStatus(Guid token);

        Task<DiagnosticBundleDownloadDto> Redeem(Guid token, string? pincode);
    }
}
