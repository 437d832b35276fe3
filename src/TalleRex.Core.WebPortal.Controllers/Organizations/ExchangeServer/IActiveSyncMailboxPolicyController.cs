namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

    /// <summary>
    /// Actions of the WebPortal server's ActiveSyncMailboxPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IActiveSyncMailboxPolicyController
    {
        Task<ActiveSyncMailboxPolicyUi?> GetActiveSyncPolicy(int orgItemId);

        Task UpdateActiveSyncPolicy(int orgItemId, ActiveSyncMailboxPolicyUi? model);
    }
}
