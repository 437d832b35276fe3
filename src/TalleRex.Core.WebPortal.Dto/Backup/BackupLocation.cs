/*
 * Where a backup is kept; values start at 1, so 0 matches no member.
 */
namespace TalleRex.Core.WebPortal.Dto.Backup
{
    public enum BackupLocation
    {
        HostingSpace = 1,
        ServerDisk
    }
}
