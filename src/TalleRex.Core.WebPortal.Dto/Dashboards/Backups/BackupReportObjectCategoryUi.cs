/*
 * Bit flags, one bit per category, so an object can carry several at once: LastSeenError | NotSeen
 * is 18.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups
{
    [Flags]
    public enum BackupReportObjectCategoryUi
    {
        None = 0,
        Sucess = 1 << 0,
        LastSeenError = 1 << 1,
        RestorePointError = 1 << 2,
        CopyCountError = 1 << 3,
        NotSeen = 1 << 4,
        RpoError = 1 << 5
    }
}
