/*
 * Converts between enterprise-server info objects and web portal DTOs using Mapperly, which
 * generates the bodies of the partial declarations from matching member names. For the policy
 * DTOs, which are stored in a UserSettings key/value bag, each public wrapper first calls a
 * generated core method and then handles the settings-backed properties by hand. When reading, the
 * wrapper fetches each value by its settings key and converts the stored string to the DTO
 * property type. When writing, a local Construct function builds a new UserSettings with every key
 * filled from the DTO, and only then is the generated fill method run on it.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Mapperly generates each of these one-way conversions, copying members whose names match
        /// between the info type and the UI type.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationGroupUi ToAzureApplicationGroupUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationGroupInfo source);
        /// <summary>
        /// Maps in the opposite direction to the method above, so a group edited in the portal can
        /// be turned back into the server-side info type.
        /// </summary>
        public static partial TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationGroupInfo ToAzureApplicationGroupInfo(TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationGroupUi source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationCustomerUi ToAzureApplicationCustomerUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationCustomerInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations.AzureApplicationTenantLinkUi ToAzureApplicationTenantLinkUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationTenantLinkInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppDashboardUi ToAzureAppDashboardUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppDashboardInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppCustomerRollupUi ToAzureAppCustomerRollupUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppCustomerRollupInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppHygieneFindingUi ToAzureAppHygieneFindingUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppHygieneFindingInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppConsentRiskFindingUi ToAzureAppConsentRiskFindingUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppConsentRiskFindingInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppDormancyFindingUi ToAzureAppDormancyFindingUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppDormancyFindingInfo source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureAppPublisherFindingUi ToAzureAppPublisherFindingUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppPublisherFindingInfo source);
        /// <summary>
        /// Source and target names differ here (a request info type becomes an approval UI type),
        /// so only matching member names are copied.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AzureConsentApprovalUi ToAzureConsentApprovalUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppConsentApprovalRequestInfo source);

        /// <summary>
        /// With RequiredMappingStrategy.Both, Mapperly reports a diagnostic for any source or
        /// target member it cannot map, so the generated core method covers every non-settings
        /// member.
        /// </summary>
        [MapperRequiredMapping(RequiredMappingStrategy.Both)]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.SpaceAddonsPolicyUi? ToSpaceAddonsPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings? source);
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.SpaceAddonsPolicyUi? ToSpaceAddonsPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings? source)
        {
            // Returns early on null, so the generated core method and the key lookups below only
            // ever see a settings object.
            if (source is null)
                return null;
            // The generated core method produces the target, and the settings-backed property is
            // then set on top of its result.
            var target = ToSpaceAddonsPolicyUiCore(source);
            {
                var src = source;
                // Reads the stored string under the enforce-ticket key and turns it into a bool
                // with ToBooleanCc. The read is passed to Safe as a lambda, so the lookup and
                // conversion run inside Safe.
                target.EnforceTicketNumber = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_SPACE_ADDONS_POLICY_ENFORCE_TICKET_NUMBER].ToBooleanCc());
            }
            return target;
        }

        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.SpaceAddonsPolicyUi? source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings? ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.SpaceAddonsPolicyUi? source)
        {
            // Builds a fresh UserSettings that holds the single policy key. The bool is written as
            // a string through ToStringCc, which is the form the reader above parses back.
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.SpaceAddonsPolicyUi? src)
            {
                var u = new TalleRex.EnterpriseServer.Base.Users.UserSettings();
                u[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_SPACE_ADDONS_POLICY_ENFORCE_TICKET_NUMBER] = src.EnforceTicketNumber.ToStringCc();
                return u;
            }
            
            if (source is null)
                return null;

            var target = Construct(source);
            // Must run after Construct, because the generated fill method writes into an existing
            // target rather than creating one.
            FillUserSettingsTypeCore(source, target);

            return target;
        }

        [MapperRequiredMapping(RequiredMappingStrategy.Both)]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.IpAddressesSyncPolicyUi? ToIpAddressesSyncPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings? source);
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.IpAddressesSyncPolicyUi? ToIpAddressesSyncPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings? source)
        {
            if (source is null)
                return null;
            // The generated core result is completed by the eight key-based reads below, each in
            // its own block with its own local copy of the source.
            var target = ToIpAddressesSyncPolicyUiCore(source);
            {
                var src = source;
                target.SyncUnallocatedIp = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_UNALLOCATEDIP].ToBooleanCc());
            }
            {
                var src = source;
                target.EnableIpBan = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ENABLED].ToBooleanCc());
            }
            {
                var src = source;
                target.SyncAllocatedIp = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ALOOCATEDIP].ToBooleanCc());
            }
            {
                var src = source;
                target.SendNewDeviceIpAddressesToIpBanRealtime = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_NEW_DEVICER_REALTIME].ToBooleanCc());
            }
            {
                var src = source;
                // The server address, user name and password are taken as plain strings with
                // ToString, while the other keys go through typed conversions.
                target.IpBanServerAddress = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_SERVER_ADDRESS].ToString());
            }
            {
                var src = source;
                target.IpBanUserName = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_USERNAME].ToString());
            }
            {
                var src = source;
                target.IpBanPassword = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_PASSWORD].ToString());
            }
            {
                var src = source;
                target.IpAddressExpirationEnabled = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ADDRESS_EXPIRATION_ENABLED].ToBooleanCc());
            }
            {
                var src = source;
                // ToInt gives a nullable int, and GetValueOrDefault(0) turns a null result into 0.
                // For example, a stored "30" gives 30, while a value ToInt returns null for gives
                // 0 days.
                target.DaysToExpire = Safe(()=> src[TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_DAYS_TO_EXPIRE].ToInt().GetValueOrDefault(0));
            }
            return target;
        }

        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.IpAddressesSyncPolicyUi? source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings? ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.IpAddressesSyncPolicyUi? source)
        {
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.IpAddressesSyncPolicyUi? src)
            {
                // The two sync keys are set through indexer initializers. The remaining keys are
                // assigned one by one below, so all eight keys read by ToIpAddressesSyncPolicyUi
                // are written.
                var u = new TalleRex.EnterpriseServer.Base.Users.UserSettings()
                {
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_UNALLOCATEDIP] = src.SyncUnallocatedIp.ToStringCc(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ALOOCATEDIP] = src.SyncAllocatedIp.ToStringCc()
                };
                  var id0 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_SERVER_ADDRESS;
                // The null-conditional ToString stores null under the key when the DTO property is
                // null, instead of throwing.
                u[id0] = src.IpBanServerAddress?.ToString();
                  var id1 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_USERNAME;
                u[id1] = src.IpBanUserName?.ToString();
                  var id2 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_PASSWORD;
                u[id2] = src.IpBanPassword?.ToString();
                  var id3 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ENABLED;
                u[id3] = src.EnableIpBan.ToStringCc();
                  var id4 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_NEW_DEVICER_REALTIME;
                u[id4] = src.SendNewDeviceIpAddressesToIpBanRealtime.ToStringCc();
                  var id5 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_ADDRESS_EXPIRATION_ENABLED;
                u[id5] = src.IpAddressExpirationEnabled.ToStringCc();
                  var id6 = TalleRex.EnterpriseServer.Base.Users.UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_DAYS_TO_EXPIRE;
                // DaysToExpire is written as a string through ToStringCc, which the reader parses
                // back with ToInt.
                u[id6] = src.DaysToExpire.ToStringCc();
                return u;
            }
            
            if (source is null)
                return null;

            var target = Construct(source);
            // Runs the generated fill on the already populated settings object, after Construct
            // has set every key.
            FillUserSettingsTypeCore(source, target);

            return target;
        }

        /// <summary>
        /// Mapperly generates this core conversion from UserSettings to the portal certificate
        /// policy DTO. Under the Both strategy, every member on either side must be accounted for.
        /// </summary>
        [MapperRequiredMapping(RequiredMappingStrategy.Both)]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.PortalLetsEncryptPolicyUi? ToPortalLetsEncryptPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings? source);

    }
}
