namespace TalleRex.Core.WebPortal.Controllers
{


    /// <summary>
    /// Actions of the WebPortal server's AutotaskConfigurationController, called by the client through its proxy.
    /// </summary>
    public interface IAutotaskConfigurationController
    {
    }
}
