namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's AzureCspPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IAzureCspPolicyController
    {
        Task<AzureCspPolicyUi> GetAzureCspPolicySettings(int userId);

        Task SaveAzureCspPolicySettings(int userId, AzureCspPolicyUi policyUi);

        Task<RefreshTokenState> GetRefreshTokenState(int userId);

        Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi ui, int userId);

        Task AuthProcessFinish(int userId, string? authSessionKey);

        Task<ListItem[]> GetWatchListTenants(int userId);

        Task<ListItem[]> GetMsolServices(int effectiveUserId);

        Task TestMsolService(int msolServiceId);
    }
}
