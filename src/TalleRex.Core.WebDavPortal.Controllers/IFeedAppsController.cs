namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Storage;

    /// <summary>
    /// Actions of the WebDavPortal server's FeedAppsController (remote apps), called by the client through its proxy.
    /// </summary>
    public interface IFeedAppsController
    {
        Task<FeedAppDto[]> GetFeedApps();

        Task<bool> IsRemoteAppsAvailable();
    }
}
