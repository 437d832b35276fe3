namespace TalleRex.Providers.Base.PBX
{
    /// <summary>
    /// A PBX tenant. The Max* limits are -1 when the PBX did not report them.
    /// </summary>
    public class RenvedorTenantInfo
    {
        public int RenvedorObjectId { get; set; }

        public string TenantCode { get; set; }

        public string TenantName { get; set; }

        public int ExtensionStart { get; set; }

        public int ExtensionEnd { get; set; }

        public bool IsDisabled { get; set; }

        public int MaxExtensions { get; set; }

        public int MaxChannels { get; set; }

        public int MaxInboundChannels { get; set; }

        public int MaxOutboundChannels { get; set; }

        public int MaxAnyChannels { get; set; }

        public int MaxVirtualExtensions { get; set; }

        public int MaxExternalAgents { get; set; }

        public int MaxFaxChannels { get; set; }

        public int MaxIvrs { get; set; }

        public int MaxHunts { get; set; }

        public int MaxConferences { get; set; }

        public int MaxQueues { get; set; }

        public int MaxDisas { get; set; }

        public int MaxVoicemails { get; set; }

        public int MaxCampaigns { get; set; }

        public int MaxDids { get; set; }

        public int MaxMediaFiles { get; set; }

        public int MaxConditions { get; set; }

        public int MaxPagings { get; set; }

        public int MaxFlows { get; set; }

        public int MaxCustoms { get; set; }

        public int MaxFeatures { get; set; }

        public int MaxShortNumbers { get; set; }

        public int MaxCallerIdBlacklist { get; set; }

        public int MaxAgiScripts { get; set; }

        public int MaxConduits { get; set; }

        public int MaxPhonebooks { get; set; }

        public int MaxProvisioning { get; set; }

        public string AlertEmail { get; set; }

        public string Note { get; set; }

        /// <summary>Kept as the PBX gives it.</summary>
        public string ExpirationDate { get; set; }
    }
}
