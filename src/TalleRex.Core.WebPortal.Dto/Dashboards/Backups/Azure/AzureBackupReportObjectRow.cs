/*
 * Plain data holder for one row of an Azure backup report, mostly preformatted strings plus
 * integer ids and a typed Type.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureBackupReportObjectRow
    {
        public int Id { get; set; }

        public int OrgItemId { get; set; }

        public string AzureId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// TypeStr is text and Type is the enum value; each is set on its own, and nothing here
        /// keeps them in step.
        /// </summary>
        public string TypeStr { get; set; }
    
        public string Name { get; set; }

        public string ResultStr { get; set; }

        public string CategoryStr { get; set; }

        /// <summary>
        /// Counts are held as strings, so sorting them as text puts "10" before "9".
        /// </summary>
        public string RestorePointsCountStr { get; set; }

        public string DiskRestorePointsCountStr { get; set; }

        public string StatusStr { get; set; }
        
        public AzureProtectedItemTypeUi Type { get; set; }
    }
}
