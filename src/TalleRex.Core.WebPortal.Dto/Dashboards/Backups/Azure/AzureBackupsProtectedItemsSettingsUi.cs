/*
 * Settings for one protected item: an integer ItemId alongside a string ItemIdNew, an optional SQL
 * retention day count and an Archived flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureBackupsProtectedItemsSettingsUi
    {
        public int ItemId { get; set; }

        public string AzureId { get; set; }

        public int? MinSqlRetentionDaysCount { get; set; }
        
        public bool Archived { get; set; }
        public string ItemIdNew { get; set; }
    }
}
