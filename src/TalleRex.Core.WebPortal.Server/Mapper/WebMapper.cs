/*
 * Converts enterprise server models to web portal DTOs and back, for password reset requests,
 * agent model settings and asset manager data. Nearly all methods are Mapperly partial
 * declarations: the library generates their bodies at build time from the types named in each
 * signature, plus the attributes on the method and on the class. The class attribute governs every
 * generated method here. It skips obsolete source members, keeps null source values from being
 * written over target properties, sets the default enum matching, and turns off diagnostics for
 * unmatched required members. The password reset mapping is written by hand, as a core builder
 * plus a public extension method that adds the email.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.Base;
using Microsoft.Extensions.Localization;
using Riok.Mapperly.Abstractions;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

using activeUsers = TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using Microsoft.Extensions.FileProviders;
    using TalleRex.Base.Access;
    using TalleRex.Core.WebPortal.Dto;
    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
    using TalleRex.EnterpriseServer.Base.AgentModel;

    using PhoneNumbers;



    /// <summary>
    /// Mapper for converting EnterpriseServer Controller models to Web DTOs.
    /// </summary>
    [Mapper(
        IgnoreObsoleteMembersStrategy = IgnoreObsoleteMembersStrategy.Source,
        AllowNullPropertyAssignment = false,
        EnumMappingStrategy = EnumMappingStrategy.ByName | EnumMappingStrategy.ByValue,
        RequiredMappingStrategy = RequiredMappingStrategy.None)]
    public static partial class WebMapper
    {
        private const int OneGb = 1024;
        private const long UnlimitedBytesConst = (long)-1;
        
        
        private const int defaultMaximumLength = 128;
        private const int defaultMaxAgeOfArchives = 12;
        private const bool SP_PWD_POLICY_ALWAYS_ENABLED = false;
        private const bool SP_PWD_POLICY_SHOW_LOCKOUT_SETTINGS = false;
        private const bool SP_PWD_POLICY_SHOW_REQUIRE_TWO_FACTOR = false;

        private const bool PWD_POLICY_ALWAYS_ENABLED = true;
        private const bool PWD_POLICY_SHOW_REQUIRE_TWO_FACTOR = true;
        private const bool PWD_POLICY_SHOW_LOCKOUT_SETTINGS = true;
        private const bool PWD_POLICY_USE_ORG_DEFAULTS = true;

        private const bool DB_PWD_POLICY_ALWAYS_ENABLED = false;
        private const bool DB_PWD_POLICY_SHOW_LOCKOUT_SETTINGS = false;
        private const bool DB_PWD_POLICY_USE_ORG_DEFAULTS = true;
        private const bool DB_PWD_POLICY_SHOW_REQUIRE_TWO_FACTOR = false;

        private const bool WEB_PWD_POLICY_ALWAYS_ENABLED = false;
        private const bool WEB_PWD_POLICY_SHOW_LOCKOUT_SETTINGS = false;
        private const bool WEB_PWD_POLICY_USE_ORG_DEFAULTS = true;
        private const bool WEB_PWD_POLICY_SHOW_REQUIRE_TWO_FACTOR = false;

        #region RESET PASSWORD EXTENSION

        /// <summary>
        /// Builds a reset request from a hosted organization user without the email, so the public
        /// extension method can add the notification address separately. The user's ItemId becomes
        /// OrgItemId and AccountId is copied unchanged; the three text fields go through StringAsIs
        /// rather than plain assignment.
        /// </summary>
        private static ActiveUserResetPasswordRequestModel? ToActiveUserResetPasswordRequestModelCore(activeUsers.OrganizationUser? source)
        {
            // A null user yields a null request rather than an exception, matching the nullable
            // signature.
            if (source == null) return null;

            var dto = new ActiveUserResetPasswordRequestModel()
            {
                OrgItemId = source.ItemId,
                AccountId = source.AccountId,
            };
            // Display name, mobile phone and country are the only text fields taken from the user
            // here; any other request field besides the email keeps its default.
            dto.DisplayName = StringAsIs(source.DisplayName);
            dto.Mobile = StringAsIs(source.MobilePhone);
            dto.CountryCode = StringAsIs(source.Country);

            return dto;
        }

        /// <summary>
        /// Extension entry point used by callers, so a user can be converted with
        /// user.ToActiveUserResetPasswordRequestModel().
        /// </summary>
        public static ActiveUserResetPasswordRequestModel? ToActiveUserResetPasswordRequestModel(this activeUsers.OrganizationUser? source)
        {
            // The check is repeated here because the core result is dereferenced below. Once the
            // user is known to be non-null, the core builder always returns an object, so the
            // Email assignment cannot hit a null.
            if (source == null) return null;

            var dto = ToActiveUserResetPasswordRequestModelCore(source);
            // The email lookup is passed to Safe as a lambda instead of being called directly, so
            // Safe controls when and how the helper runs.
            dto.Email = Safe(() =>
                activeUsers.OrganizationUserHelpers.GetEmailForNotifications(source)
            );

            return dto;
        }

        #endregion

        #region Agent Models DTO

        /// <summary>
        /// The nameof only supplies the member name "ArgFromConfig", and here it marks the server
        /// model's property as not read. The DTO's ArgFromConfig is therefore left unset by this
        /// direction.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt.ArgFromConfig))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt? ToAgentModelSettingsExt(TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettingsExt? source);

        /// <summary>
        /// The reverse direction ignores the same member as a target, so the server model's
        /// ArgFromConfig is not written either. Together with the method above, the value never
        /// passes through these two mappings in either direction.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt.ArgFromConfig))]
        public static partial TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettingsExt? ToAgentModelSettingsExt(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt? source);

        /// <summary>
        /// Settings and endpoint each have one method per direction. Mapperly can also reuse these
        /// declared methods when these types appear as members of other types mapped in this class.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettings? ToAgentModelSettings(TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettings? source);

        public static partial TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettings? ToAgentModelSettings(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettings? source);
        
        public static partial TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint? ToAgentModelEndpoint(TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint? source);

        public static partial TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint? ToAgentModelEndpoint(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint? source);

        #endregion

        #region Asset Manager DTO
        
        /// <summary>
        /// Section, category, table-row, asset type and property models each get a UI method and a
        /// reverse method. Generated code copies members whose names match, with no renames
        /// configured for any of these pairs.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerSectionUi? ToAssetManagerSectionUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerSection? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerSection? ToAssetManagerSection(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerSectionUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi? ToAssetManagerCategoryUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerCategory? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerCategory? ToAssetManagerCategory(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi? source);
        
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryForTableUi? ToAssetManagerCategoryForTableUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerCategoryForTable? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerCategoryForTable? ToAssetManagerCategoryForTable(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryForTableUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerSectionForTableUi? ToAssetManagerSectionForTableUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerSectionForTable? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerSectionForTable? ToAssetManagerSectionForTable(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerSectionForTableUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypeUi? ToAssetManagerAssetTypeUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetType? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetType? ToAssetManagerAssetType(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypeUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypeForTableUi? ToAssetManagerAssetTypeForTableUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeForTable? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeForTable? ToAssetManagerAssetTypeForTable(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypeForTableUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypePropertyUi? ToAssetManagerAssetTypePropertyUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty? ToAssetManagerAssetTypeProperty(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypePropertyUi? source);

        /// <summary>
        /// The data type and disposition status enums are non-nullable, so these methods take and
        /// return plain values and use the class-level enum matching.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerDataTypeUi ToAssetManagerDataTypeUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDataType source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDataType ToAssetManagerDataType(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerDataTypeUi source);

        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi ToAssetDispositionStatusUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionStatus source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionStatus ToAssetDispositionStatus(TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi source);

        /// <summary>
        /// Asset usage has a UI method and a reverse method with no custom member configuration.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetUsageUi? ToAssetUsageUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetUsage? source);

        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetUsage? ToAssetUsage(TalleRex.Core.WebPortal.Dto.AssetManager.AssetUsageUi? source);

        /// <summary>
        /// By value: 0, an asset with no sub status, is the UI's None.
        /// </summary>
        [MapEnum(EnumMappingStrategy.ByValue)]
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionSubStatusUi ToAssetDispositionSubStatusUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionSubStatus source);

        /// <summary>
        /// This reverse mapping carries no MapEnum attribute, so it uses the class-level strategy
        /// rather than the by-value matching declared on the method above. A round trip can
        /// therefore differ from the forward result wherever member names and numeric values do not
        /// line up between the two enums.
        /// </summary>
        public static partial TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionSubStatus ToAssetDispositionSubStatus(TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionSubStatusUi source);

        /// <summary>
        /// Renames the server's IsPrivate flag to the UI's IsAuthorizationRequired, so a private
        /// asset is shown as requiring authorization. Only this direction is declared in the class,
        /// so the flag has no mapping back to IsPrivate here.
        /// </summary>
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAsset.IsPrivate), nameof(TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetUi.IsAuthorizationRequired))]
        public static partial TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetUi? ToAssetManagerAssetUi(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAsset? source);
        
        #endregion
    }
}
