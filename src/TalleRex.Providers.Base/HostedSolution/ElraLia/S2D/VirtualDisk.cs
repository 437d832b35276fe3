namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A virtual disk as Get-VirtualDisk returns it.</summary>
    public class VirtualDisk
    {
        public string FriendlyName { get; set; }

        public string UniqueId { get; set; }

        public string ResiliencySettingName { get; set; }

        public long Size { get; set; }

        public long FootprintOnPool { get; set; }
    }
}
