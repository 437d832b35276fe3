/*
 * Plain holder for Matomo statistics settings, split into a basic group and an Advanced region of
 * three flags and three strings; none of them are validated.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MatomoStatisticsSettingsUi
    {
        public string MatomoUrl { get; set; }
        public string TokenAuth { get; set; }
        public string PythonPath { get; set; }
        public string ImportLogScript { get; set; }
        public string LogWildcard { get; set; }
        /// <summary>
        /// LogDeleteDays is a string, not a number, so no numeric check happens here.
        /// </summary>
        public string LogDeleteDays { get; set; }
        public bool BuildUncLogsPath { get; set; }

        #region Advanced 

        public bool EnableBots { get; set; }
        public bool EnableHttpErrors { get; set; }
        public bool EnableStatic { get; set; }
        public string Recorders { get; set; }
        public string StatisticsURL { get; set; }
        public string TimeZoneId { get; set; }
        #endregion
    }
}
