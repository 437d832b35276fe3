/*
 * A named summary row whose values list is set once in the constructor and kept as the same
 * instance, not a copy.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Backup
{
    public class BackupSummaryItemEntryUi
    {
        public BackupSummaryItemEntryUi(IList<string> values)
        {
            Values = values;
        }

        public string? Name { get; set; }

        public IList<string> Values { get; }
    }
}
