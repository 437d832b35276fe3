/*
 * Holds the WOPI switch, an Office Online Server address and a culture string.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class OfficeWebAppsSettingsModel
    {
        public bool EnableWopi { get; set; }

        public string OfficeOnlineServerAddress { get; set; }

        public string Culture { get; set; }
    }
}
