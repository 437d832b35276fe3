namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's UserSettingsController, called by the client through its proxy.
    /// </summary>
    public interface IUserSettingsController
    {
        Task<AccountSummaryLetter?> GetAccountSummaryLetterSettings(int userId);

        Task<IpRestrictUi?> GetIpRestrictSettings(int userId, bool isPeer);

        Task UpdateUserSettingsIPRestrictions(IpRestrictUi ipRestrictSetting);
    }
}
