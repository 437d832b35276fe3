namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>The drive type of a volume (Get-Volume DriveType; the portal maps it by name).</summary>
    public enum VolumeDriveType
    {
        Fixed,
    }
}
