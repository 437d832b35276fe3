/*
 * Plain settings holder for the AwStatistics service form: seven string properties and one
 * boolean, with no validation attributes or logic, so each string may be null or empty.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class AwStatisticsSettingsUi
    {
        public string AwStatsFolder { get; set; }
        public string BatchFileName { get; set; }
        public string BatchLineTemplate { get; set; }
        public string ConfigFileName { get; set; }
        public string ConfigFileTemplate { get; set; }
        public string ConfigFileTemplatePath { get; set; }
        public string StatisticsUrl { get; set; }
        public bool BuildUncLogsPath { get; set; }
    }
}
