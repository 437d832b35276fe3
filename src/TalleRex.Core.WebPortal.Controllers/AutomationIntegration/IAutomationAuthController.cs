namespace TalleRex.Core.WebPortal.Controllers.AutomationIntegration
{

    using TalleRex.Core.WebPortal.Dto.AutomationIntegration;

    /// <summary>
    /// Actions of the WebPortal server's AutomationAuthController, called by the client through its proxy.
    /// </summary>
    public interface IAutomationAuthController
    {
        Task<string> CreateRedirectUri(string clientId, string? redirectUri, string? state);
    }
}
