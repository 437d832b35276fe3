namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    /// <summary>
    /// Actions of the WebPortal server's EDiscoverySearchPublicController, called by the client through its proxy.
    /// </summary>
    public interface IEDiscoverySearchPublicController
    {
        Task<Uri> GetDownloadUri(string linkCode);
    }
}
