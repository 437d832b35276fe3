namespace TalleRex.Core.WebPortal.Controllers.AutomationIntegration
{

    using TalleRex.Core.WebPortal.Dto.AutomationIntegration;

    /// <summary>
    /// Actions of the WebPortal server's AutomationController, called by the client through its proxy.
    /// </summary>
    public interface IAutomationController
    {
        Task<AutomationClientUi?> GetAutomationClient(AutomationConnectorProviderUi providerType);

        Task<int> AddUpdateAutomationClient(AutomationClientUi automationClient);

        Task ChangeAutomationClientActiveState(int id, bool isActive);

        Task<bool> UserHaveAccessToEditAutomationConnectors();
    }
}
