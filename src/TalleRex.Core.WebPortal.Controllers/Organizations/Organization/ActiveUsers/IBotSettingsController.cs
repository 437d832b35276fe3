namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

    /// <summary>
    /// Actions of the WebPortal server's BotSettingsController, called by the client through its proxy.
    /// </summary>
    public interface IBotSettingsController
    {
        Task<TablePagedDataUi<BotConversationItemRow>> GetBotHistoryPaged(BotHistoryTablePagedFilter filter);

        Task<BotSettingsModel> GetBotSettings(int orgItemId, int accountId);

        Task UpdateBotUserAdminRole(int orgItemId, int accountId, bool isBotAdmin, bool isBotDebugEnabled);

        Task<BotConversationItemDetails> GetBotHistoryDetails(int orgItemId, int id);

        Task<TeamsAppInstallationStatus> GetBotInstalledVersionInfo(int orgItemId);

        Task<byte[]> GetBotHistoryExcelData(BotHistoryTablePagedFilter filter);
    }
}
