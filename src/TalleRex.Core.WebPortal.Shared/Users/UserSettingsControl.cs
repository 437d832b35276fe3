namespace TalleRex.Core.WebPortal.Shared.Users
{
    /// <summary>
    /// Keys of the settings pages; some hold a folder path with '/' separators, so a key is not
    /// always a bare control name.
    /// </summary>
    public static class UserSettingsControl
    {
        /// <summary>
        /// Control: PortalSettingsTalleRex_POLICY
        /// </summary>
        public const string TalleRex_POLICY = "SettingsTalleRexPolicy";
		/// <summary>
		/// Control: SettingsExternalLogin
		/// </summary>
		public const string TalleRex_EXTERNAL_LOGIN = "SettingsExternalLogin";

		/// <summary>
		/// Control: PortalSettingsBranding_Policy
		/// </summary>
		public const string TalleRex_BRANDING_POLICY = "SettingsBrandingPolicy";

        /// <summary>
        /// Control: SettingsEcommercePolicy
        /// </summary>
        public const string TalleRex_ECOMMERCE_POLICY = "Ecommerce/SettingsEcommercePolicy";
        
        /// <summary>
        /// Control: SettingsDomainRegistrarPolicy
        /// </summary>
        public const string TalleRex_DOMAIN_REGISTRAR_POLICY = "DomainRegistrar/SettingsDomainRegistrarPolicy";

        /// <summary>
        /// Control: SettingsMailchimpPolicy
        /// </summary>
        public const string TalleRex_MAILCHIMP_POLICY = "Mailchimp/SettingsMailchimpPolicy";

        /// <summary>
        /// Control: SettingsBotPolicy
        /// </summary>
        public const string TalleRex_BOT_POLICY = "Bot/SettingsBotPolicy";

        /// <summary>
        /// Control: SettingsServiceTicketsBotPolicy
        /// </summary>
        public const string TalleRex_SERVICE_TICKETS_BOT_POLICY = "Bot/SettingsServiceTicketsBotPolicy";

        /// <summary>
        /// Control: SettingsMcpServerPolicy
        /// </summary>
        public const string TalleRex_MCP_SERVER_POLICY = "Bot/SettingsMcpServerPolicy";

        /// <summary>
        /// Control: SettingsCheckinPolicy
        /// </summary>
        public const string TalleRex_CHECK_IN_POLICY = "SettingsCheckInPolicy";
		
		/// <summary>
        /// Control: SettingsJwtAuthPolicy
        /// </summary>
        public const string TalleRex_JWT_AUTH_POLICY = "SettingsJwtAuthPolicy";

        /// <summary>
        /// Control: SettingsSelfCreatedCustomersPolicy
        /// </summary>
        public const string TalleRex_SELF_CREATED_CUSTOMER_POLICY = "Customers/SettingsSelfCreatedCustomersPolicy";

        /// <summary>
        /// Control: SettingsChatBeaconPolicy
        /// </summary>
        public const string TalleRex_CHAT_BEACON_POLICY = "SettingsChatBeaconPolicy";
        /// <summary>
        /// Control: SettingsChatBeaconPolicyWebDavPortal
        /// </summary>
        public const string TalleRex_CHAT_BEACON_POLICY_WEB_DAV_PORTAL = "SettingsChatBeaconPolicyWebDavPortal";

        /// <summary>
        /// Control: SettingsConnectWisePolicy
        /// </summary>
        public const string TalleRex_CONNECT_WISE_POLICY = "SettingsConnectWisePolicy";
		
		/// <summary>
        /// Control: SettingsManageEngineSdpPolicy
        /// </summary>
        public const string TalleRex_MANAGE_ENGINE_SDP_POLICY = "SettingsManageEngineSdpPolicy";

		/// <summary>
        /// Control: SettingsSmileBackPolicy
        /// </summary>
        public const string TalleRex_SMILE_BACK_POLICY = "SettingsSmileBackPolicy";

        /// <summary>
        /// Control: SettingsUserAutomationIntegrationPolicy
        /// </summary>
        public const string TalleRex_USER_AUTOMATION_INTEGRATION_POLICY = "SettingsUserAutomationIntegrationPolicy";

        /// <summary>
        /// Control: PortalSettingsExchangePolicy
        /// </summary>
        public const string HO_EXCHANGE_POLICY = "SettingsExchangePolicy";
		/// <summary>
		/// Control: SettingsExchangeMailboxPlansPolicy
		/// </summary>
		public const string HO_EXCHANGE_MAILBOX_PLANS_POLICY = "SettingsExchangeMailboxPlansPolicy";
        /// <summary>
        /// Control: SettingsExchangeRetentionPolicyTag
        /// </summary>
        public const string HO_EXCHANGE_RETENTION_POLICY_TAG = "SettingsExchangeRetentionPolicyTag";
		/// <summary>
		/// Control: PortalSettingsSharepointPolicy
		/// </summary>
		public const string HO_SHAREPOINT_POLICY = "SettingsSharePointPolicy";
		/// <summary>
		/// Control: SettingsServiceLevels
		/// </summary>
		public const string HO_SERVICE_LEVELS = "SettingsServiceLevels";
		/// <summary>
		/// Control: PortalSettingsWindowsAgentPolicy
		/// </summary>
		public const string HO_WINDOWS_AGENT_POLICY = "SettingsWindowsAgentPolicy";
		/// <summary>
		/// Control: PortalSettingsBackupReportPolicy
		/// </summary>
		public const string HO_BACKUP_DEVICE_REPORT_POLICY = "ExchangeServer/Devices/SettingsBackupReportPolicy";
		/// <summary>
		/// Control: PortalSettingsAutoDeepDivePolicy
		/// </summary>
		public const string HO_DEVICE_AUTO_DEEPDIVE_POLICY = "ExchangeServer/Devices/SettingsAutoDeepDivePolicy";

		/// <summary>
		/// Control: PortalSettingsAzureBackups_BackupReportPolicy
		/// </summary>
		public const string HO_BACKUP_AZURE_REPORT_POLICY = "Azure/Backups/AzureBackupReportPolicy";

		/// <summary>
		/// Control: PortalSettingsAzureSecurity_AzureSecurityPolicy
		/// </summary>
		public const string HO_AZURE_SECURITY_POLICY = "Azure/Security/AzureSecurityPolicy";

		/// <summary>
		/// Control: PortalSettingsEDiscoveryPolicy
		/// </summary>
		public const string HO_EDISCOVERY_POLICY = "HostedOrganization/EDiscoveryPolicy";

		/// <summary>
		/// Control: PortalSettingsEMSCompliancePolicy
		/// </summary>
		public const string HO_SECURITY_COMPLIANCE_POLICY = "SettingsEMSCompliancePolicy";

		/// <summary>
		/// Control: PortalSettingsGlobalExchangeOnlineSecurityPolicy
		/// </summary>
		public const string HO_GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY = "SettingsGlobalExchangeOnlineSecurityPolicy";

		/// <summary>
		/// Control: PortalSettingsDomainPolicy
		/// </summary>
		public const string WWW_DOMAIN_POLICY = "SettingsDomainPolicy";
		/// <summary>
		/// Control: PortalSettingsFTPPolicy
		/// </summary>
		public const string WWW_FTP_POLICY = "SettingsFtpPolicy";
		/// <summary>
		/// Control: PortalSettingsMailPolicy
		/// </summary>
		public const string WWW_MAIL_POLICY = "SettingsMailPolicy";
		/// <summary>
		/// Control: PortalSettingsWebPolicy
		/// </summary>
		public const string WWW_WEB_POLICY = "SettingsWebPolicy";

		/// <summary>
		/// Control: PortalSettingsMsSqlPolicy
		/// </summary>
		public const string DB_MSSQL_POLICY = "SettingsMsSqlPolicy";
		/// <summary>
		/// Control: PortalSettingsMySqlPolicy
		/// </summary>
		public const string DB_MYSQL_POLICY = "SettingsMySqlPolicy";

		/// <summary>
		/// Control: PortalSettingsVPSPolicy
		/// </summary>
		public const string VIRT_VPS_POLICY = "SettingsVpsPolicy";
		/// <summary>
		/// Control: PortalSettingsSCVMMDvdLibraryPolicy
		/// </summary>
		public const string VIRT_SCVMM_DVD_LIBRARY_POLICY = "SettingsSCVMMDVDLibraryPolicy";


		/// <summary>
		/// Control: PortalSettingsDVDLibraryPolicy
		/// </summary>
		public const string VIRT_DVD_LIBRARY_POLICY = "SettingsDVDLibraryPolicy";
		/// <summary>
		/// Control: PortalSettingsRDSPolicy
		/// </summary>
		public const string VIRT_RDS_POLICY = "SettingsRdsPolicy";
		/// <summary>
		/// Control: SettingsRdsDefaults
		/// </summary>
		public const string VIRT_RDS_DEFAULTS_POLICY = "SettingsRdsDefaults";
		/// <summary>
		/// Control: VirtualDesktopsSettingsCustomDefaults
		/// </summary>
		public const string VIRT_RDS_CUSTOM_DEFAULTS_POLICY = "SettingsRdsCustomDefaults";
		/// <summary>
		/// Control: VirtualDesktopsSettingsProfileDisks
		/// </summary>
		public const string VIRT_RDS_PPROFILE_DISKS_POLICY = "SettingsRdsProfileDisks";

		/// <summary>
		/// Control: PortalSettingsO365Offers
		/// </summary>
		public const string CLOUD_OFFICE365_OFFERS = "SettingsO365Offers";

		/// <summary>
		/// Control: PortalSettingsMicrosoftProductsList
		/// </summary>
		public const string CLOUD_MICROSOFT_PRODUCTS_LIST = "Azure/MicrosoftProductsList";
		/// <summary>
		/// Control: PortalSettingsAzurePolicy
		/// </summary>
		public const string CLOUD_AZURE_POLICY = "SettingsAzurePolicy";
		/// <summary>
		/// Control: SettingsGdapPolicy
		/// </summary>
		public const string CLOUD_AZURE_GDAP = "SettingsGdapPolicy";
		/// <summary>
		/// Control: PortalSettingsRiskDetectionPolicy
		/// </summary>
		public const string CLOUD_RISK_DETECTION = "SettingsRiskDetectionPolicy";
		/// <summary>
		/// Control: SettingsCloudAgreementPolicy
		/// </summary>
		public const string CLOUD_AGREEMENT_POLICY = "Azure/SettingsCloudAgreementPolicy";

		/// <summary>
		/// Control: PortalSettingsIPGeolocationPolicy
		/// </summary>
		public const string SYSTEM_IP_GEOLOCATION_POLICY = "SettingsIPGeolocationPolicy";
		/// <summary>
		/// Control: PortalSettingsOperatingSystemPolicy
		/// </summary>
		public const string SYSTEM_OS_POLICY = "SettingsOperatingSystemPolicy";

		/// <summary>
        /// Control: PortalSettingsAuthorizerPolicy
        /// </summary>
        public const string DOC_AUTHORIZER_POLICY = "SettingsAuthorizerPolicy";
		/// <summary>
		/// Control: PortalSettingsNotesPolicy
		/// </summary>
		public const string DOC_NOTES_POLICY = "SettingsNotesPolicy";
		/// <summary>
		/// Control: PortalSettingsAssetsPolicy
		/// </summary>
		public const string DOC_ASSETS_POLICY = "SettingsAssetsPolicy";
		/// <summary>
		/// Control: PortalSettingsAssetDeviceMappingPolicy
		/// </summary>
		public const string DOC_ASSET_DEVICE_MAPPING_POLICY = "AssetDeviceMappingPolicy";

		/// <summary>
		/// Control: PortalSettingsAzureBlobConnectionPolicy
		/// </summary>
		public const string DOC_AZURE_BLOB_CONNECTION_POLICY = "SettingsAzureBlobConnectionPolicy";
        /// <summary>
        /// Control: PortalSettingsAzureKeyVaultPolicy
        /// </summary>
        public const string DOC_AZURE_KEY_VAULT_POLICY = "SettingsAzureKeyVaultPolicy";

        /// <summary>
        /// Control: SettingsDocumentsPolicy
        /// </summary>
        public const string DOC_POLICY = "SettingsDocumentsPolicy";

        /// <summary>
        /// Control: PortalSettingsDocumentIndexingPolicy
        /// </summary>
        public const string DOC_DOCUMENT_INDEXING_POLICY = "SettingsDocumentIndexingPolicy";

		/// <summary>
		/// Control: SettingsAiReportingPolicy
		/// </summary>
		public const string DOC_AI_REPORTING_POLICY = "SettingsAiReportingPolicy";

		/// <summary>
		/// These are static readonly rather than const, so callers read them at run time and they
		/// cannot be used in attributes or switch case labels.
		/// </summary>
		public static readonly string TalleRex_CUSTOMER_ACCOUNT_PROFILE_POLICY = "SettingsCustomerAccountProfilePolicy";
        public static readonly string TalleRex_RESELLER_ACCOUNT_PROFILE_POLICY = "SettingsResellerAccountProfilePolicy";
        public static readonly string TalleRex_PEER_ACCOUNT_PROFILE_POLICY = "SettingsPeerAccountProfilePolicy";
        public static readonly string TalleRex_SPACE_ADDONS_POLICY = "SettingsSpaceAddonsPolicy";
        public static readonly string TalleRex_IPADDRESSES_SYNC_POLICY = "SettingsIpAddressesSyncPolicy";
        public static readonly string TalleRex_PORTAL_LETS_ENCRYPT_POLICY = "SettingsPortalLetsEncryptPolicy";
        /// <summary>
        /// This key has no TalleRex_ prefix on its name, unlike the entries above it.
        /// </summary>
        public static readonly string SCHEDULED_TASKS_PARAMETERS_POLICY = "SettingsScheduledTasksParametersPolicy";
    }
}
