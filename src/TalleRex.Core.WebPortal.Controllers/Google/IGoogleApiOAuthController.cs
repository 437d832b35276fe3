namespace TalleRex.Core.WebPortal.Controllers.Google
{

    /// <summary>
    /// Actions of the WebPortal server's GoogleApiOAuthController, called by the client through its proxy.
    /// </summary>
    public interface IGoogleApiOAuthController
    {
        Task GoogleApiOAuth();
    }
}
