namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A volume as Get-Volume returns it.</summary>
    public class Volume
    {
        public string FriendlyName { get; set; }

        public string FileSystemLabel { get; set; }

        public VolumeFileSystem FileSystemType { get; set; }

        public string Path { get; set; }

        public string DriveLetter { get; set; }

        public VolumeDriveType DriveType { get; set; }

        public long Size { get; set; }

        public long SizeRemaining { get; set; }
    }
}
