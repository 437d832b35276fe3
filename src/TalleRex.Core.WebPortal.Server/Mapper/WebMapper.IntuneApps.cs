/*
 * Declares Mapperly-generated conversions between the web portal's UI DTOs and the Intune,
 * Microsoft 365 and Windows Autopilot types used by the server and providers. Most methods are
 * partial declarations whose bodies come from the source generator, mapping members with matching
 * names. The Autopilot template is the one hand-written case: a generated core copies the members
 * that line up, and a public wrapper then fills eight UI choices from boolean or string source
 * members that the core is told to skip. The reverse core skips the same eight members on the
 * template side.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        #region Intune Apps Mapping

        /// <summary>
        /// Only the UI-to-base direction is declared for the app itself; it is callable as an
        /// extension method on an IntuneAppUi.
        /// </summary>
        public static partial IntuneApp? ToIntuneApp(this IntuneAppUi? source);

        public static partial IntuneAppOrgUi? ToIntuneAppOrgUi(this IntuneAppOrg? source);
        /// <summary>
        /// Unlike its counterpart above, this and the other reverse methods take the value as an
        /// ordinary argument, not as an extension on the UI object.
        /// </summary>
        public static partial IntuneAppOrg? ToIntuneAppOrg(IntuneAppOrgUi? source);

        public static partial IntuneAppMembershipStatusUi? ToIntuneAppMembershipStatusUi(this IntuneAppMembershipStatus? source);
        public static partial IntuneAppMembershipStatus? ToIntuneAppMembershipStatus(IntuneAppMembershipStatusUi? source);

        #endregion

        #region Win Apps Mapping

        /// <summary>
        /// Nullable in and out, so a null config maps to null without throwing.
        /// </summary>
        public static partial IntuneWinAppConfigUi? ToIntuneWinAppConfigUi(IntuneWinAppConfig? source);
        public static partial IntuneWinAppConfig? ToIntuneWinAppConfig(IntuneWinAppConfigUi? source);

        #endregion

        #region Microsoft365 Apps Mapping

        public static partial IntuneMicrosoft365AppConfigUi? ToIntuneMicrosoft365AppConfigUi(IntuneMicrosoft365AppConfig? source);
        public static partial IntuneMicrosoft365AppConfig? ToIntuneMicrosoft365AppConfig(IntuneMicrosoft365AppConfigUi? source);

        public static partial ExcludedAppsUi? ToExcludedAppsUi(ExcludedAppsConfig? source);
        public static partial ExcludedAppsConfig? ToExcludedAppsConfig(ExcludedAppsUi? source);

        /// <summary>
        /// Enum pairs without a MapEnum attribute use the generator's default enum strategy, which
        /// matches by underlying value.
        /// </summary>
        public static partial OfficeSuiteUpdateChannelUi ToOfficeSuiteUpdateChannelUi(OfficeSuiteUpdateChannel source);
        public static partial OfficeSuiteUpdateChannel ToOfficeSuiteUpdateChannel(OfficeSuiteUpdateChannelUi source);

        /// <summary>
        /// Architecture members are matched by name with case ignored, so the numeric values of the
        /// two enums do not have to line up.
        /// </summary>
        [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
        public static partial OfficePlatformArchitectureUi ToOfficePlatformArchitectureUi(OfficePlatformArchitecture source);
        [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
        public static partial OfficePlatformArchitecture ToOfficePlatformArchitecture(OfficePlatformArchitectureUi source);

        public static partial OfficeSuiteDefaultFileFormatUi ToOfficeSuiteDefaultFileFormatUi(OfficeSuiteDefaultFileFormat source);
        public static partial OfficeSuiteDefaultFileFormat ToOfficeSuiteDefaultFileFormat(OfficeSuiteDefaultFileFormatUi source);

        public static partial InstallProgressDisplayLevelUi ToInstallProgressDisplayLevelUi(InstallProgressDisplayLevel source);
        public static partial InstallProgressDisplayLevel ToInstallProgressDisplayLevel(InstallProgressDisplayLevelUi source);

        #endregion

        #region Windows Autopilot Manager

        /// <summary>
        /// These eight source members have no same-named UI counterparts to map to, so the
        /// generator is told to skip them; the wrapper below derives the UI fields from them.
        /// </summary>
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.HybridAzureADJoinSkipConnectivityCheck))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.EulaHidden))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.PrivacySettingsHidden))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.EscapeLinkHidden))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.PreprovisioningAllowed))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.KeyboardSelectionPageSkipped))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.DeviceNameTemplate))]
        [MapperIgnoreSource(nameof(WindowsAutopilotTemplate.ConvertAllTargetedDevicesToAutopilot))]
        private static partial WindowsAutopilotTemplateUi? ToWindowsAutopilotTemplateUiCore(WindowsAutopilotTemplate? source);
        public static WindowsAutopilotTemplateUi? ToWindowsAutopilotTemplateUi(WindowsAutopilotTemplate? source)
        {
            // Returning early here means the source is known to be non-null below, so the core
            // result is used without a null check.
            if (source == null) return null;

            var target = ToWindowsAutopilotTemplateUiCore(source);

            // Yes is reported only when the join type is not plain AzureAdJoin and the flag is
            // true; for example, AzureAdJoin with the flag set to true still yields No.
            target.HybridAzureADJoinSkipConnectivityCheck = Safe(() =>
                (source.AzureAdJoinType != WindowsAutopilotTemplateAzureAdJoinType.AzureAdJoin) ? (source.HybridAzureADJoinSkipConnectivityCheck == true ? WindowsAutopilotTemplateYesNoTypeUi.Yes : WindowsAutopilotTemplateYesNoTypeUi.No) : WindowsAutopilotTemplateYesNoTypeUi.No
            );

            // The source stores hidden flags, so they are inverted into show/hide choices: true
            // gives Hide, while false or null gives Show.
            target.ShowMicrosoftSoftwareLicenseTerms = Safe(() =>
                source.EulaHidden == true ? WindowsAutopilotTemplateShowHideTypeUi.Hide : WindowsAutopilotTemplateShowHideTypeUi.Show
            );
            target.ShowPrivacySettings = Safe(() =>
                source.PrivacySettingsHidden == true ? WindowsAutopilotTemplateShowHideTypeUi.Hide : WindowsAutopilotTemplateShowHideTypeUi.Show
            );
            // EscapeLinkHidden drives the change-account option, with true giving Hide.
            target.HideChangeAccountOptions = Safe(() =>
                source.EscapeLinkHidden == true ? WindowsAutopilotTemplateShowHideTypeUi.Hide : WindowsAutopilotTemplateShowHideTypeUi.Show
            );
            // The nullable flags here and below give Yes only when they are exactly true; null
            // counts as No.
            target.PreprovisioningAllowed = Safe(() =>
                source.PreprovisioningAllowed == true ? WindowsAutopilotTemplateYesNoTypeUi.Yes : WindowsAutopilotTemplateYesNoTypeUi.No
            );
            target.KeyboardSelectionPageSkipped = Safe(() =>
                source.KeyboardSelectionPageSkipped == true ? WindowsAutopilotTemplateYesNoTypeUi.Yes : WindowsAutopilotTemplateYesNoTypeUi.No
            );
            // Only whether a usable template exists is exposed, not its text: "PC-%RAND:4%" gives
            // Yes, while null, empty or "   " gives No.
            target.ApplyDeviceNameTemplate = Safe(() =>
                !string.IsNullOrWhiteSpace(source.DeviceNameTemplate) ? WindowsAutopilotTemplateYesNoTypeUi.Yes : WindowsAutopilotTemplateYesNoTypeUi.No
            );
            target.ConvertAllTargetedDevicesToAutopilot = Safe(() =>
                source.ConvertAllTargetedDevicesToAutopilot == true ? WindowsAutopilotTemplateYesNoTypeUi.Yes : WindowsAutopilotTemplateYesNoTypeUi.No
            );

            return target;
        }

        /// <summary>
        /// The generated code leaves these eight template members unset, so any values for them
        /// have to be assigned after this core mapping returns.
        /// </summary>
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.HybridAzureADJoinSkipConnectivityCheck))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.EulaHidden))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.PrivacySettingsHidden))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.EscapeLinkHidden))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.PreprovisioningAllowed))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.KeyboardSelectionPageSkipped))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.DeviceNameTemplate))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplate.ConvertAllTargetedDevicesToAutopilot))]
        private static partial WindowsAutopilotTemplate? ToWindowsAutopilotTemplateCore(WindowsAutopilotTemplateUi? source);

        #endregion
    }
}
