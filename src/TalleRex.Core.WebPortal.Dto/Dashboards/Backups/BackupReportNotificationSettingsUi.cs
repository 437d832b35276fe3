/*
 * Holds backup report notification settings: an on/off switch, a target email address that is
 * validated by two attributes, and three flags named for success, warning and error results.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups
{
    public class BackupReportNotificationSettingsUi
    {
        public bool Enabled { get; set; }

        [LocRequired]
        [LocEmails]
        public string Email { get; set; }

        public bool Success { get; set; }
        public bool Warning { get; set; }
        public bool Error { get; set; }
    }
}
