namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>The file system of a volume (Get-Volume FileSystemType; the portal maps it by name).</summary>
    public enum VolumeFileSystem
    {
        CsvFs,
        Csv,
        ReFs,
        Ntfs,
        NfsNtfs,
    }
}
