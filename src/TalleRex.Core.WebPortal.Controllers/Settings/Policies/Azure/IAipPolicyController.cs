namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's AipPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IAipPolicyController
    {
        Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi modelFromUi, int userId);

        Task AuthProcessFinish(int userId, string authSessionKey);

        Task<AipLabelUi[]> GetSensitivityLabels(int userId);

        Task<RefreshTokenState> GetRefreshTokenState();
    }
}
