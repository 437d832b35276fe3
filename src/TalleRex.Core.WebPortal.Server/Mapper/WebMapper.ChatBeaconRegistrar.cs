/*
 * Converts policy settings between the portal's policy DTOs and the keyed UserSettings store, in
 * both directions. Reading a policy starts with a null check, lets a Mapperly-generated Core
 * method create the DTO, then reads each keyed entry by its key constant, converts it and assigns
 * it through Safe. Writing a policy has a local Construct function build a UserSettings whose
 * keyed entries are set by an index initializer. A generated FillUserSettingsTypeCore overload
 * then copies the remaining mapped members onto that same instance, so it must run after
 * Construct. MapperIgnoreSource attributes keep labels, titles and tooltips out of the generated
 * copies.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using Riok.Mapperly.Abstractions;


    public static partial class WebMapper
    {



        #region TalleRex
        #region ConnectWisePolicyUi
        /// <summary>
        /// The fill treats these members as ignored source members: two display titles plus the
        /// company id, device id and ping-hour values. The generated copy never writes them onto
        /// the target, so whatever MapToUserSettings put on the instance for them stays.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.CompanyIdTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.ConnectWiseCompanyId))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.ConnectWiseDeviceId))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.PingHoursTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.PingHours))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi.ConnectWisePingHours))]
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        /// <summary>
        /// Builds settings in two steps: MapToUserSettings supplies the instance, and the generated
        /// fill then copies the members that are not ignored onto it.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ConnectWisePolicyUi source)
        {
            if (source == null) return null;
            var ret = MapToUserSettings(source);
            // This runs after creation because the fill writes into an existing target rather than
            // returning a new one.
            FillUserSettingsTypeCore(source, ret);
            return ret;
        }
        #endregion ConnectWisePolicyUi

        #region ChatBeaconPolicyUi
        /// <summary>
        /// NotNullIfNotNull tells nullable analysis that a non-null source gives a non-null DTO.
        /// That is why the wrapper can dereference the result straight after its own null check.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi ToChatBeaconPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);
        /// <summary>
        /// Reads the chat policy from keyed settings. The generated Core call fills the ordinary
        /// members, and each keyed entry is then read and converted inside its own Safe lambda, so
        /// the indexer read and the conversion run inside Safe.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi ToChatBeaconPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source == null) return null;
            var ret = ToChatBeaconPolicyUiCore(source);
            // Convert.ToBoolean(string) returns false for null and accepts "true" or "false" in
            // any case. Other text, such as "1", throws FormatException inside the Safe lambda.
            ret.ChatEnabled = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED]));
            // The string entries fall back to empty, so the DTO holds non-null text. The writer
            // depends on this because it calls Trim on these properties without a null check.
            ret.IntegrationScriptTag = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG] ?? string.Empty);
            ret.SkipPreChatSurvey = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_PRE_CHAT_SURVEY]));
            ret.SkipPostChatSurvey = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_POST_CHAT_SURVEY]));
            ret.SiteVariableUsername = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_USERNAME] ?? string.Empty);
            ret.SiteVariableEmail = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_EMAIL] ?? string.Empty);
            ret.SiteVariableFullName = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_FULL_NAME] ?? string.Empty);
            ret.SiteVariablePhone = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_PHONE] ?? string.Empty);
            return ret;
        }
        /// <summary>
        /// Only display text members are excluded here. Every other readable member of the DTO with
        /// a matching target member is copied by the generated fill after Construct.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.ChatIsActiveLable))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.ChatIsActiveToolTip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.ChatSiteEnvironmentTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.ChatSiteEnvironmentTooltip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.DefaultUsernameTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.DefaultEmailTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.DefaultFullNameTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi.DefaultPhoneTitle))]
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        /// <summary>
        /// Writes the chat policy. A null DTO yields null. Otherwise Construct sets the keyed
        /// entries and the generated fill then adds the remaining members to the same instance.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi source)
        {
            if (source == null) return null;
            var ret = Construct(source);
            FillUserSettingsTypeCore(source, ret);
            return ret;
            // This local function is declared after the return statement, which C# allows. It runs
            // only through the call at the top of the method.
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(Dto.Settings.Policies.TalleRex.ChatBeaconPolicyUi src)
            {
                // Booleans are written with StringHelper.ToStringCc and read back with
                // Convert.ToBoolean, so that helper's output must be text Convert.ToBoolean
                // accepts. Each string property must be non-null because Trim is called on it
                // directly. For example, "  x " is stored as "x".
                var ret = new TalleRex.EnterpriseServer.Base.Users.UserSettings
                {
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.ChatEnabled),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG] = src.IntegrationScriptTag.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_PRE_CHAT_SURVEY] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.SkipPreChatSurvey),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_POST_CHAT_SURVEY] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.SkipPostChatSurvey),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_USERNAME] = src.SiteVariableUsername.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_EMAIL] = src.SiteVariableEmail.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_FULL_NAME] = src.SiteVariableFullName.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_PHONE] = src.SiteVariablePhone.Trim(),
                };
                return ret;
            }

        }
        #endregion ChatBeaconPolicyUi

        #region ChatBeaconWebDavPortalPolicyUi
        /// <summary>
        /// Like the chat reader's Core method, this promises a non-null DTO for a non-null source,
        /// which the wrapper relies on when it assigns to ret.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi ToChatBeaconWebDavPortalPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);
        /// <summary>
        /// Reads the variant of the chat policy for this portal. It shares the enabled, script-tag
        /// and survey keys with the other chat reader, but its site-variable keys are login name,
        /// display name and account name.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi ToChatBeaconWebDavPortalPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source == null) return null;
            var ret = ToChatBeaconWebDavPortalPolicyUiCore(source);
            // Same conversion rule as the other chat reader: null reads as false, and text that is
            // not true/false throws inside Safe.
            ret.ChatEnabled = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED]));
            ret.IntegrationScriptTag = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG] ?? string.Empty);
            ret.SkipPreChatSurvey = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_PRE_CHAT_SURVEY]));
            ret.SkipPostChatSurvey = Safe(() => System.Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_POST_CHAT_SURVEY]));
            // The login, display and account name entries default to empty, so the writer can
            // later trim them without a null check.
            ret.SiteVariableLoginName = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_LOGIN_NAME] ?? string.Empty);
            ret.SiteVariableDisplayName = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_DISPLAY_NAME] ?? string.Empty);
            ret.SiteVariableAccountName = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_ACCOUNT_NAME] ?? string.Empty);
            return ret;
        }
        /// <summary>
        /// The excluded names match those on the other chat DTO, including the username, email,
        /// full-name and phone titles. This DTO is its own type, so the list is kept separately.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.ChatIsActiveLable))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.ChatIsActiveToolTip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.ChatSiteEnvironmentTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.ChatSiteEnvironmentTooltip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.DefaultUsernameTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.DefaultEmailTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.DefaultFullNameTitle))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi.DefaultPhoneTitle))]
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        /// <summary>
        /// Writes this chat variant. Construct sets the keyed entries first, then the generated
        /// fill copies the members that are not ignored onto the same settings object.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi source)
        {
            if (source == null) return null;
            var ret = Construct(source);
            FillUserSettingsTypeCore(source, ret);
            return ret;
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(Dto.Settings.Policies.TalleRex.ChatBeaconWebDavPortalPolicyUi src)
            {
                // The enabled, script-tag and survey keys are the same constants the other chat
                // writer uses. Writing either DTO therefore sets those shared keys to the same
                // form.
                var ret = new TalleRex.EnterpriseServer.Base.Users.UserSettings
                {
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.ChatEnabled),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG] = src.IntegrationScriptTag.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_PRE_CHAT_SURVEY] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.SkipPreChatSurvey),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SKIP_POST_CHAT_SURVEY] = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper.ToStringCc(src.SkipPostChatSurvey),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_LOGIN_NAME] = src.SiteVariableLoginName.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_DISPLAY_NAME] = src.SiteVariableDisplayName.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_ACCOUNT_NAME] = src.SiteVariableAccountName.Trim(),
                };
                return ret;
            }

        }
        #endregion ChatBeaconWebDavPortalPolicyUi

        /// <summary>
        /// These generated conversions link the provider's registrar environment enum with its
        /// portal counterpart. The second is an extension on a nullable UI value.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarEnvUi ToDomainRegistrarEnvUi(TalleRex.Providers.Base.DomainRegistrar.DomainRegistrarEnv source);
        public static partial TalleRex.Providers.Base.DomainRegistrar.DomainRegistrarEnv ToDomainRegistrarEnv(this TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarEnvUi? source);

        /// <summary>
        /// The source's Environment member is excluded, so the UI object's Environment is not taken
        /// from the provider settings by this mapping.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.GoDaddySettingsUi.Environment))]
        [return:System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.GoDaddySettingsUi ToGoDaddySettingsUi(TalleRex.Providers.Base.DomainRegistrar.Godaddy.GodaddySettings source);

        /// <summary>
        /// The reverse registrar settings mapping, called as an extension on the UI object. It
        /// returns non-null whenever the source is non-null.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Providers.Base.DomainRegistrar.Godaddy.GodaddySettings ToGodaddySettings(this TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.GoDaddySettingsUi source);

        /// <summary>
        /// Maps a top-level domain entry to its UI form. The source type name is used as it stands.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.PolicyTopLevelDomainUi ToPolicyTopLevelDomainUi(TalleRex.EnterpriseServer.Base.DomainRegistrar.PolicyTopLevelDoman source);

        /// <summary>
        /// Maps a UI top-level domain entry back to the server type, keeping the nullability
        /// promise of the other generated mappings.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.DomainRegistrar.PolicyTopLevelDoman ToPolicyTopLevelDoman(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.PolicyTopLevelDomainUi source);

        /// <summary>
        /// Reads the domain registrar policy. Construct builds both test and production settings
        /// objects from keyed entries, and the generated fill then copies the remaining mapped
        /// members.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi ToDomainRegistrarPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source == null) return null;
            var ret = Construct(source);
            // The fill has to come after Construct: it writes into the DTO that Construct created
            // and cannot create one itself.
            FillDomainRegistrarPolicyUiCore(source, ret);
            return ret;

            TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi Construct(TalleRex.EnterpriseServer.Base.Users.UserSettings src)
            {
                // Each settings object gets a fixed Environment value. When a keyed entry is null,
                // a default applies: fixed text for the URL and name servers, and empty for the
                // key and secret. Name servers are kept as one semicolon-separated string and
                // split here. For example "a;b" becomes ["a","b"], and a stored empty string
                // becomes one empty entry.
                var ret = new TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi
                {
                    GoDaddyTestSettings = new Dto.Settings.Policies.TalleRex.GoDaddySettingsUi
                    {
                        ApiUrl = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_TEST] ?? "https://api.ote-godaddy.com",
                        ApiKey = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST] ?? "",
                        ApiSecret = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_TEST] ?? "",
                        NameServers = (src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_TEST] ?? "ns01.ote.domaincontrol.com;ns02.ote.domaincontrol.com").Split(';'),
                        Environment = TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarEnvUi.Test,
                    },
                    GoDaddyProductionSettings = new Dto.Settings.Policies.TalleRex.GoDaddySettingsUi
                    {
                        ApiUrl = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_PROD] ?? "https://api.ote-godaddy.com",
                        ApiKey = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD] ?? "",
                        ApiSecret = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD] ?? "",
                        NameServers = (src[TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_PROD] ?? "ns01.ote.domaincontrol.com;ns02.ote.domaincontrol.com").Split(';'),
                        Environment = TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarEnvUi.Production,
                    },
                };
                return ret;
            }
        }
        /// <summary>
        /// Both settings objects and TldList are listed as ignored, because Construct already
        /// builds the settings objects.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi.GoDaddyTestSettings))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi.GoDaddyProductionSettings))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi.TldList))]
        private static partial void FillDomainRegistrarPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source, TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi target);

        /// <summary>
        /// This fill copies mapped DTO members onto the settings after Construct has written the
        /// keyed registrar entries.
        /// </summary>
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        /// <summary>
        /// Writes the registrar policy as an extension method. Both settings objects and their
        /// ApiUrl and NameServers must be non-null, because Trim and string.Join use them directly.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(this TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi source)
        {
            if (source == null) return null;
            var ret = Construct(source);
            FillUserSettingsTypeCore(source, ret);
            return ret;
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(Dto.Settings.Policies.TalleRex.DomainRegistrarPolicyUi src)
            {
                // Key and secret are null-coalesced before trimming, but the URL is not.
                // Name-server arrays are joined with ';' without trimming: ["a"," b"] is stored as
                // "a; b" and reads back as "a" and " b".
                var ret = new TalleRex.EnterpriseServer.Base.Users.UserSettings
                {
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_TEST] = src.GoDaddyTestSettings.ApiUrl.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST] = (src.GoDaddyTestSettings.ApiKey ?? string.Empty).Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_TEST] = (src.GoDaddyTestSettings.ApiSecret ?? string.Empty).Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_TEST] = string.Join(';', src.GoDaddyTestSettings.NameServers),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_PROD] = src.GoDaddyProductionSettings.ApiUrl.Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD] = (src.GoDaddyProductionSettings.ApiKey ?? string.Empty).Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD] = (src.GoDaddyProductionSettings.ApiSecret ?? string.Empty).Trim(),
                    [TalleRex.EnterpriseServer.Base.Users.UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_PROD] = string.Join(';', src.GoDaddyProductionSettings.NameServers),
                };
                return ret;
            }
        }

        /// <summary>
        /// The generated Core method creates the DNS policy DTO. The wrapper then adds the two
        /// credential values read by key.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi ToDnsProviderPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);
        /// <summary>
        /// Reads the DNS provider policy using the literal keys "ApiToken" and "AccountId" instead
        /// of UserSettings constants. The writer must use the same literals to round-trip.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi ToDnsProviderPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source == null) return null;
            var ret = ToDnsProviderPolicyUiCore(source);
            // Both values fall back to empty when their entries are null, so the DTO never carries
            // null for them after this method.
            ret.ApiToken = Safe(() => source["ApiToken"] ?? string.Empty);
            ret.AccountId = Safe(() => source["AccountId"] ?? string.Empty);

            return ret;
        }
        /// <summary>
        /// Labels and tooltips for the token and account id are excluded as ignored source members
        /// of the generated fill.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi.ApiTokenLabel))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi.ApiTokenToolTip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi.AccountIdLabel))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi.AccountIdToolTip))]
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        /// <summary>
        /// Writes the DNS provider policy. Construct sets the two literal-keyed entries, then the
        /// generated fill adds the other mapped members.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi source)
        {
            if (source == null) return null;
            var ret = Construct(source);
            FillUserSettingsTypeCore(source, ret);
            return ret;
            TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(Dto.Settings.Policies.TalleRex.DnsProviderPolicyUi src)
            {
                // ApiToken is coalesced to empty, but AccountId is stored as given, so a null
                // AccountId stays null. Neither value is trimmed, unlike the chat and registrar
                // writers.
                var ret = new TalleRex.EnterpriseServer.Base.Users.UserSettings
                {
                    ["ApiToken"] = src.ApiToken ?? string.Empty,
                    ["AccountId"] = src.AccountId,
                };
                return ret;
            }

        }

        /// <summary>
        /// The generated Core method creates the service-desk policy DTO. The wrapper below then
        /// sets the enabled flag and two URLs from keyed entries.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi ToManageEngineSdpPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);
        /// <summary>
        /// Reads the service-desk integration policy from keyed settings, using the same null
        /// check, Core call and per-entry Safe assignments as the other readers.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi ToManageEngineSdpPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source == null) return null;
            var ret = ToManageEngineSdpPolicyUiCore(source);
            // bool.TryParse is used here instead of Convert.ToBoolean. Null or unparsable text
            // like "1" gives false without throwing, and only "true" in any case gives true.
            ret.IntegrationEnabled = Safe(() => bool.TryParse(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.MANAGE_ENGINE_SDP_POLICY_INTEGRATION_ENABLED], out var cvalue) && cvalue);
            // Both URLs default to empty. The key constant for the accounts URL is used exactly as
            // it is spelled.
            ret.ApiDomainUrl = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.MANAGE_ENGINE_SDP_POLICY_API_DOMAIN_URL] ?? string.Empty);
            ret.AccountsServerUrl = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL] ?? string.Empty);

            return ret;
        }
        /// <summary>
        /// Labels and tooltips for the enabled flag and both URLs are excluded. The generated fill
        /// copies the other members of this DTO onto an existing UserSettings target.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.IntegrationEnabledLable))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.IntegrationEnabledToolTip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.ApiDomainUrlLabel))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.ApiDomainUrlToolTip))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.AccountsServerUrlLabel))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi.AccountsServerUrlToolTip))]
        private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);
        #endregion TalleRex

    }
}
