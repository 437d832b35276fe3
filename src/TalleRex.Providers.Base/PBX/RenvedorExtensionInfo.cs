namespace TalleRex.Providers.Base.PBX
{
    public class RenvedorExtensionInfo
    {
        public int RenvedorExtensionId { get; set; }

        public string ExtensionNumber { get; set; }

        public string ExtensionName { get; set; }

        /// <summary>The extension authenticates through Microsoft Teams.</summary>
        public bool IsTeamsAuth { get; set; }

        public string TeamsUserAzureObjectId { get; set; }

        public string OutboundNumber { get; set; }

        public string ExternalCallerId { get; set; }

        public string AuthenticationCallerId { get; set; }
    }
}
