/*
 * Forms one session row for a Veeam O365 report object: a session id, optional start and end
 * dates, a job name, nullable session and object statuses, and a list of log entries.
 */
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamO365ReportObjectSessionRowUi
    {
        public int SessionId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string JobName { get; set; }
        public VeeamO365JobSessionStatusUi? SessionStatus { get; set; }
        public VeeamO365JobSessionObjectStatusUi? ObjectStatus { get; set; }
        /// <summary>
        /// Has no initializer, so the list stays null until a caller sets it.
        /// </summary>
        public List<VeeamO365JobSessionLogUi> Logs { get; set; }
    }
}
