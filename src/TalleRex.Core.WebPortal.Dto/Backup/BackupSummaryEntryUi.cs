/*
 * Summary made of backup items; the constructor creates the list, and the getter-only property
 * lets callers fill it but not replace it.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Backup
{
    public class BackupSummaryEntryUi
    {
        public BackupSummaryEntryUi()
        {
            Items = new List<BackupSummaryItemEntryUi>();
        }

        public IList<BackupSummaryItemEntryUi> Items { get; }
    }
}
