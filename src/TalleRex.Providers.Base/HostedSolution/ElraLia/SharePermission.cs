namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// The share-level access an account (Name) gets when a folder is shared: Full, Change or Read;
    /// FullButNtfsRead gives full share access while NTFS keeps it to reading.
    /// </summary>
    public class SharePermission
    {
        public string Name { get; set; }

        public bool Full { get; set; }

        public bool FullButNtfsRead { get; set; }

        public bool Change { get; set; }

        public bool Read { get; set; }
    }
}
