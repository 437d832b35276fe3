namespace TalleRex.Providers.Base.Wsus
{
    /// <summary>A setting group of an organisation and the computers (full domain names) in it.</summary>
    public class WsusAutopilotSetting
    {
        public string Name { get; set; }

        public string[] Computers { get; set; } = Array.Empty<string>();

        public bool InstallPurviewInfoProtection { get; set; }

        /// <summary>Computers running one of these systems go into the feature-update group.</summary>
        public WsusOsGroup[] OsForFeatureUpdateGroup { get; set; }
    }
}
