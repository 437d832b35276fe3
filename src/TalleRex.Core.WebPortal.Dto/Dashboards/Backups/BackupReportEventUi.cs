/*
 * Holds one event of a backup report: a string id, a name or a resource key used to format one,
 * start and end times, a result, an all-day flag, and optional order and policy values.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups
{
    public class BackupReportEventUi
    {
        public string Id { get; set; }
        public string? NameFormatResourceKey { get; set; }
        public string? Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public BackupReportEventResultTypeUi Result { get; set; }
        public bool AllDay { get; set; }
        public int? EventOrder { get; set; }
        public int? PolicyValue { get; set; }
    }
}
