/*
 * Holds a single Google Analytics account id string for the settings form.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class GoogleAnalyticsSettingsModel
    {
        public string GoogleAccountId { get; set; }
    }
}
