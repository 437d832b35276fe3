namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's SystemSettingsController, called by the client through its proxy.
    /// </summary>
    public interface ISystemSettingsController
    {
        Task<bool> CheckIfIpGeolocationApiEnabled();

        Task<IpGeolocationDataUi?> GetIpGeolocationDataFromDb(string externalIp);

        Task<AzureMapsTokenUi?> GetAzureMapsToken();

        Task<bool> CheckClientIpFilterSettings();

        Task<double> GetUpdateDashboardWarningMessagePercentage();
    }
}
