namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
    using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

    /// <summary>
    /// Actions of the WebPortal server's SystemSettingsSmtpController, called by the client through its proxy.
    /// </summary>
    public interface ISystemSettingsSmtpController
    {
        Task<RefreshTokenState> GetRefreshTokenState();

        Task<string> GetAuthProcessStartUrl(SmtpServerSettingsModel modelFromUi);

        Task AuthProcessFinish(string authSessionKey);
    }
}
