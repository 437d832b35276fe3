namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Account;

    /// <summary>
    /// Account actions of the WebDavPortal server (the user's ScreenConnect devices), called by the client through its proxy.
    /// </summary>
    public interface IAccountController
    {
        Task<string?> GetScreenConnectUrl(Guid deviceGuid);

        Task<ScreenConnectDeviceDto[]> GetScreenConnectDevices();
    }
}
