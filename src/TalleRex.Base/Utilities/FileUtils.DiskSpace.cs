using System.IO;

namespace TalleRex.Base.Utilities
{
    public static partial class FileUtils
    {
        /// <summary>
        /// The free space of the disk that this application runs from, as a percentage (0..100) of
        /// its size; the update dashboard warns when a server gets low before it is upgraded.
        /// </summary>
        public static double GetCurrentDiskFreeSpacePercents()
        {
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(AppContext.BaseDirectory))!);
            return drive.TotalSize == 0 ? 0 : drive.AvailableFreeSpace * 100.0 / drive.TotalSize;
        }
    }
}
