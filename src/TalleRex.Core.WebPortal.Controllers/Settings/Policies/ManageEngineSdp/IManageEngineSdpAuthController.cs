namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp
{

    /// <summary>
    /// Actions of the WebPortal server's ManageEngineSdpAuthController, called by the client through its proxy.
    /// </summary>
    public interface IManageEngineSdpAuthController
    {
        Task ManageEngineSdpApiOAuth();
    }
}
