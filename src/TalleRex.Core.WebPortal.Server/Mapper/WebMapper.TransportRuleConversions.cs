/*
 * Converts portal UI objects into the provider and server model types used for Exchange transport
 * rules, retention policy tags, email addresses, Teams and authentication-phone enums, device user
 * and health data, and Intune compliance settings. Each collection helper runs the matching
 * per-element To... converter over the array and builds a new List or array, keeping the source
 * order. Each enum helper passes a present value through MapEnum and casts the result to the
 * target enum. A null collection becomes an empty collection and a null enum becomes the target's
 * default, so callers never get null back. No state is shared between calls.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps retention policy tags one by one through ToExchangeOnlineRetentionPolicyTag; for
        /// example, an array of two tags gives a List of two converted tags in the same order.
        /// </summary>
        private static List<ExchangeOnlineRetentionPolicyTag> AsAutoMapper45(ExchangeOnlineRetentionPolicyTagUi[]? source)
        {
            // Without this check Select would throw on a null array; with it, a missing array
            // becomes an empty List.
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineRetentionPolicyTag(x)).ToList();
            }

            return new List<ExchangeOnlineRetentionPolicyTag>();
        }

        /// <summary>
        /// Converts Exchange Online transport rule property parameters element by element into a
        /// new List.
        /// </summary>
        private static List<ExchangeOnlineTransportRulePropertyParameter> AsAutoMapper46(ExchangeOnlineTransportRulePropertyParameterUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineTransportRulePropertyParameter(x)).ToList();
            }

            return new List<ExchangeOnlineTransportRulePropertyParameter>();
        }

        /// <summary>
        /// Same body as AsAutoMapper46, so both give equal results for the same input.
        /// </summary>
        private static List<ExchangeOnlineTransportRulePropertyParameter> AsAutoMapper47(ExchangeOnlineTransportRulePropertyParameterUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineTransportRulePropertyParameter(x)).ToList();
            }

            return new List<ExchangeOnlineTransportRulePropertyParameter>();
        }

        /// <summary>
        /// Converts Exchange Online sensitive-information parameters through
        /// ToExchangeOnlineTransportSensitiveInfoParameter, giving an empty List for null.
        /// </summary>
        private static List<ExchangeOnlineTransportSensitiveInfoParameter> AsAutoMapper48(ExchangeOnlineTransportSensitiveInfoParameterUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineTransportSensitiveInfoParameter(x)).ToList();
            }

            return new List<ExchangeOnlineTransportSensitiveInfoParameter>();
        }

        /// <summary>
        /// Same body as AsAutoMapper48.
        /// </summary>
        private static List<ExchangeOnlineTransportSensitiveInfoParameter> AsAutoMapper49(ExchangeOnlineTransportSensitiveInfoParameterUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineTransportSensitiveInfoParameter(x)).ToList();
            }

            return new List<ExchangeOnlineTransportSensitiveInfoParameter>();
        }

        /// <summary>
        /// Maps transport rule property parameters to ExchangeTransportRulePropertyParameter, with
        /// a nullable input.
        /// </summary>
        private static List<ExchangeTransportRulePropertyParameter> AsAutoMapper50(TransportRulePropertyParameter[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeTransportRulePropertyParameter(x)).ToList();
            }

            return new List<ExchangeTransportRulePropertyParameter>();
        }

        /// <summary>
        /// UserMapping with Default = true makes Mapperly use this method whenever its generated
        /// code has to convert a TransportRulePropertyParameter[] to this List type, instead of the
        /// nullable-input overload above.
        /// </summary>
        [Riok.Mapperly.Abstractions.UserMapping(Default = true)]
        private static List<ExchangeTransportRulePropertyParameter> AsAutoMapper51(TransportRulePropertyParameter[] source)
        {
            // Nullable annotations are not enforced at run time, so the check still turns a null
            // that reaches this method into an empty List.
            if (source != null)
            {
                return source.Select(x => ToExchangeTransportRulePropertyParameter(x)).ToList();
            }

            return new List<ExchangeTransportRulePropertyParameter>();
        }

        private static List<ExchangeTransportSensitiveInfoParameter> AsAutoMapper52(TransportSensitiveInfoParameter[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeTransportSensitiveInfoParameter(x)).ToList();
            }

            return new List<ExchangeTransportSensitiveInfoParameter>();
        }

        /// <summary>
        /// Default Mapperly mapping for sensitive-information parameter arrays; its body matches
        /// AsAutoMapper52 apart from the non-nullable parameter.
        /// </summary>
        [Riok.Mapperly.Abstractions.UserMapping(Default = true)]
        private static List<ExchangeTransportSensitiveInfoParameter> AsAutoMapper53(TransportSensitiveInfoParameter[] source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeTransportSensitiveInfoParameter(x)).ToList();
            }

            return new List<ExchangeTransportSensitiveInfoParameter>();
        }

        /// <summary>
        /// Maps a nullable audio-message setting through MapEnum. A null input falls through to
        /// default, which is the enum value whose underlying number is 0.
        /// </summary>
        private static AudioMessageEnabledTypeEnum AsAutoMapper54(AudioMessageEnabledTypeUi? source)
        {
            if (source.HasValue)
            {
                return (AudioMessageEnabledTypeEnum)MapEnum<AudioMessageEnabledTypeEnum>(source.Value);
            }

            // A caller cannot tell a missing input from an input that maps to the zero-valued
            // member, because both produce the same result.
            return default(AudioMessageEnabledTypeEnum);
        }

        /// <summary>
        /// Same pattern for CallingIDSubstituteType: a value is mapped and cast, and null gives
        /// default.
        /// </summary>
        private static CallingIDSubstituteType AsAutoMapper55(CallingIDSubstituteTypeUi? source)
        {
            if (source.HasValue)
            {
                return (CallingIDSubstituteType)MapEnum<CallingIDSubstituteType>(source.Value);
            }

            return default(CallingIDSubstituteType);
        }

        /// <summary>
        /// Same nullable-enum pattern for the channels-in-chat-list setting.
        /// </summary>
        private static ChannelsInChatListEnabledTypeEnum AsAutoMapper56(ChannelsInChatListEnabledTypeUi? source)
        {
            if (source.HasValue)
            {
                return (ChannelsInChatListEnabledTypeEnum)MapEnum<ChannelsInChatListEnabledTypeEnum>(source.Value);
            }

            return default(ChannelsInChatListEnabledTypeEnum);
        }

        /// <summary>
        /// Same nullable-enum pattern for the authentication phone type.
        /// </summary>
        private static AuthPhoneType AsAutoMapper57(AuthPhoneTypeUi? source)
        {
            if (source.HasValue)
            {
                return (AuthPhoneType)MapEnum<AuthPhoneType>(source.Value);
            }

            return default(AuthPhoneType);
        }

        /// <summary>
        /// Converts UI email addresses into dynamic distribution group email entries.
        /// </summary>
        private static List<ExchangeDynamicDistributionGroupEmail> AsAutoMapper58(ExchangeEmailAddressUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeDynamicDistributionGroupEmail(x)).ToList();
            }

            return new List<ExchangeDynamicDistributionGroupEmail>();
        }

        /// <summary>
        /// Same body as AsAutoMapper58.
        /// </summary>
        private static List<ExchangeDynamicDistributionGroupEmail> AsAutoMapper59(ExchangeEmailAddressUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeDynamicDistributionGroupEmail(x)).ToList();
            }

            return new List<ExchangeDynamicDistributionGroupEmail>();
        }

        /// <summary>
        /// Converts UI email addresses into ExchangeOnlineEmailAddress objects through
        /// ToExchangeOnlineEmailAddress.
        /// </summary>
        private static List<ExchangeOnlineEmailAddress> AsAutoMapper60(ExchangeOnlineEmailAddressUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineEmailAddress(x)).ToList();
            }

            return new List<ExchangeOnlineEmailAddress>();
        }

        /// <summary>
        /// Same body as AsAutoMapper60.
        /// </summary>
        private static List<ExchangeOnlineEmailAddress> AsAutoMapper61(ExchangeOnlineEmailAddressUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToExchangeOnlineEmailAddress(x)).ToList();
            }

            return new List<ExchangeOnlineEmailAddress>();
        }

        /// <summary>
        /// ToList runs the conversion right away even though the declared return type is
        /// IEnumerable. Any exception from ToDeviceLoadedUserInfo therefore occurs inside this
        /// call, and the caller gets a List rather than a lazy query.
        /// </summary>
        private static IEnumerable<DeviceLoadedUserInfo> AsAutoMapper62(LoadedUserUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToDeviceLoadedUserInfo(x)).ToList();
            }

            return new List<DeviceLoadedUserInfo>();
        }

        /// <summary>
        /// Same body as AsAutoMapper62.
        /// </summary>
        private static IEnumerable<DeviceLoadedUserInfo> AsAutoMapper63(LoadedUserUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToDeviceLoadedUserInfo(x)).ToList();
            }

            return new List<DeviceLoadedUserInfo>();
        }

        /// <summary>
        /// Maps a nullable DexBand. Null gives default(DexBand), the value whose underlying number
        /// is 0.
        /// </summary>
        private static DexBand AsAutoMapper64(DexBandUi? source)
        {
            if (source.HasValue)
            {
                return (DexBand)MapEnum<DexBand>(source.Value);
            }

            return default(DexBand);
        }

        /// <summary>
        /// Unlike the nullable enum helpers, each element goes straight to MapEnum without an
        /// explicit cast; three input bands give an array of three mapped bands in the same order.
        /// </summary>
        private static DexBand[] AsAutoMapper65(DexBandUi[] source)
        {
            if (source != null)
            {
                return source.Select(x => MapEnum<DexBand>(x)).ToArray();
            }

            // A null input gives a zero-length array, so callers can enumerate the result without
            // a null check.
            return new DexBand[0];
        }

        /// <summary>
        /// Converts imported items through ToImportedItem into a new array.
        /// </summary>
        private static ImportedItem[] AsAutoMapper66(ImportedItemUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToImportedItem(x)).ToArray();
            }

            return new ImportedItem[0];
        }

        /// <summary>
        /// Same body as AsAutoMapper66.
        /// </summary>
        private static ImportedItem[] AsAutoMapper67(ImportedItemUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToImportedItem(x)).ToArray();
            }

            return new ImportedItem[0];
        }

        /// <summary>
        /// Converts Intune compliance profile settings element by element into an array, or a
        /// zero-length array when the input is null.
        /// </summary>
        private static IntuneComplianceProfileSettingItem[] AsAutoMapper68(IntuneComplianceProfileSettingUi[]? source)
        {
            if (source != null)
            {
                return source.Select(x => ToIntuneComplianceProfileSettingItem(x)).ToArray();
            }

            return new IntuneComplianceProfileSettingItem[0];
        }
    }
}
