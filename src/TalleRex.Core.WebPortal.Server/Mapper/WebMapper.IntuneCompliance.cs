/*
 * Converts Autopilot template, locale item, Intune platform and Intune compliance objects between
 * the web portal's UI types and the server and provider types, in both directions. Riok.Mapperly
 * implements every partial method here, and its attributes choose which members are skipped and
 * how enum members are paired. The only hand-written body is the Autopilot template conversion: it
 * lets the mapper's core method copy the matching properties, then overwrites the properties whose
 * UI form differs from the server form. The attributes that skip a member in one direction are
 * matched by attributes that skip it in the other, so those members are never copied either way.
 */
using Riok.Mapperly.Abstractions;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Converts a UI Autopilot template into the server template by running the core mapping
        /// first and then deriving the flag and name properties from the UI's Yes/No, Show/Hide and
        /// join-type choices.
        /// </summary>
        public static WindowsAutopilotTemplate ToWindowsAutopilotTemplate(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUi source)
        {
            // A null input returns null right away, so the core mapping and the derived
            // assignments never run on null.
            if (source == null)
                return null;

            // The assignments below run after this call, so they replace any value the core
            // mapping set for those properties.
            var windowsAutopilotTemplate = ToWindowsAutopilotTemplateCore(source);

            // The skip-connectivity flag only has meaning when the join type is not
            // MicrosoftEntraJoined. With any other join type, Yes gives true and any other answer
            // gives false. With MicrosoftEntraJoined, default for bool? gives null, so the flag is
            // left unset instead of false.
            windowsAutopilotTemplate.HybridAzureADJoinSkipConnectivityCheck = Safe<bool?>(() => { if (source.AzureAdJoinType != TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined) return source.HybridAzureADJoinSkipConnectivityCheck == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes; else return default; });
            // The UI asks whether to show the terms, but the server stores whether they are
            // hidden, so the value is inverted: Hide gives true and any other choice gives false.
            windowsAutopilotTemplate.EulaHidden = Safe(() => { return source.ShowMicrosoftSoftwareLicenseTerms == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide; });
            // The privacy page uses the same inversion: Hide gives true, and any other choice
            // gives false.
            windowsAutopilotTemplate.PrivacySettingsHidden = Safe(() => { return source.ShowPrivacySettings == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide; });
            // Hiding the change-account options sets EscapeLinkHidden; Hide gives true and any
            // other value gives false.
            windowsAutopilotTemplate.EscapeLinkHidden = Safe(() => { return source.HideChangeAccountOptions == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide; });
            // The UI Yes/No enum becomes a plain bool, so only Yes gives true.
            windowsAutopilotTemplate.PreprovisioningAllowed = Safe(() => { return source.PreprovisioningAllowed == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes; });
            windowsAutopilotTemplate.KeyboardSelectionPageSkipped = Safe(() => { return source.KeyboardSelectionPageSkipped == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes; });
            // The name template is kept only when both conditions hold: the join type is
            // MicrosoftEntraJoined and ApplyDeviceNameTemplate is Yes. For example, a template
            // typed in with ApplyDeviceNameTemplate set to No becomes null, and so does one
            // entered under any other join type.
            windowsAutopilotTemplate.DeviceNameTemplate = Safe(() => { if (source.AzureAdJoinType == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined && source.ApplyDeviceNameTemplate == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes) { return source.DeviceNameTemplate; } return null; });
            windowsAutopilotTemplate.ConvertAllTargetedDevicesToAutopilot = Safe(() => { return source.ConvertAllTargetedDevicesToAutopilot == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes; });
            return windowsAutopilotTemplate;
        }

        /// <summary>
        /// The deployment-mode, join-type and account-type conversions come in opposite pairs with
        /// no per-method enum attribute, so their member pairing follows the mapper's general enum
        /// setting.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateDeploymentModeUi ToWindowsAutopilotTemplateDeploymentModeUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateDeploymentMode source);

        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateDeploymentMode ToWindowsAutopilotTemplateDeploymentMode(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateDeploymentModeUi source);

        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi ToWindowsAutopilotTemplateAzureAdJoinTypeUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateAzureAdJoinType source);

        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateAzureAdJoinType ToWindowsAutopilotTemplateAzureAdJoinType(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi source);

        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUserAccountTypeUi ToWindowsAutopilotTemplateUserAccountTypeUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateUserAccountType source);

        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateUserAccountType ToWindowsAutopilotTemplateUserAccountType(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUserAccountTypeUi source);

        /// <summary>
        /// Locale and EmbeddedTemplateName are not filled from the UI item, so the result keeps
        /// whatever value the server type starts with for them.
        /// </summary>
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplateLocaleListItem.Locale))]
        [MapperIgnoreTarget(nameof(WindowsAutopilotTemplateLocaleListItem.EmbeddedTemplateName))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateLocaleListItem ToWindowsAutopilotTemplateLocaleListItem(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi source);

        /// <summary>
        /// The six Embed properties on the UI item are left unset by this mapping, and the server
        /// item's members that match the remaining UI properties are copied.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.SolutionUrlEmbed))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.ErrorMessageEmbed))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.BlockingDevicesMessageEmbed))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.CompleteMessageEmbed))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.PendingMessageEmbed))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi.ProgressMessageEmbed))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateLocaleListItemUi ToWindowsAutopilotTemplateLocaleListItemUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateLocaleListItem source);

        /// <summary>
        /// Members are paired by name without regard to case. MacOs and Mac differ in more than
        /// case, so they need this explicit pair, and without it that member would have no match.
        /// </summary>
        [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
        [MapEnumValue(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform.MacOs, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi.Mac)]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi ToIntuneSettingsPlatformTypeUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform source);

        /// <summary>
        /// This is the reverse of the platform conversion above. The explicit Mac to MacOs pair
        /// must stay in step with that one, or a round trip would not bring back the same value.
        /// </summary>
        [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
        [MapEnumValue(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi.Mac, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform.MacOs)]
        public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform ToIntuneComplianceProfilePlatform(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi source);

        /// <summary>
        /// The compliance platform enum is converted in both directions with no attributes, so it
        /// uses the same default pairing as the Autopilot enums.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneCompliancePlatformTypeUi ToIntuneCompliancePlatformTypeUi(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneCompliancePlatformType source);

        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneCompliancePlatformType ToIntuneCompliancePlatformType(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneCompliancePlatformTypeUi source);

        /// <summary>
        /// The display-only properties InfoUrl, DisplayValue and SettingValue are not filled here.
        /// The server's ScanInterval and AllowedValues are not read. Those two names are plain
        /// strings, not nameof, so a rename of either property must update them by hand.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.InfoUrl))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.DisplayValue))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.SettingValue))]
        [MapperIgnoreSource("ScanInterval")]
        [MapperIgnoreSource("AllowedValues")]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi ToIntuneComplianceSettingUi(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceSetting source);

        /// <summary>
        /// This mirrors the conversion above. The three UI-only properties are not read, and
        /// ScanInterval and AllowedValues stay at the server type's starting values, so a round
        /// trip through the UI keeps neither of them.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.InfoUrl))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.DisplayValue))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi.SettingValue))]
        [MapperIgnoreTarget("ScanInterval")]
        [MapperIgnoreTarget("AllowedValues")]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceSetting ToIntuneComplianceSetting(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceSettingUi source);

        /// <summary>
        /// The base profile is converted with no skipped members, so every property whose name
        /// matches is copied in both directions.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileBaseUi ToIntuneComplianceProfileBaseUi(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase source);

        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase ToIntuneComplianceProfileBase(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileBaseUi source);

        /// <summary>
        /// The setting item's Profile is not read, so the UI setting holds no link back to its
        /// profile.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem.Profile))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileSettingUi ToIntuneComplianceProfileSettingUi(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem source);

        /// <summary>
        /// Profile is left unset on the server setting item, so a caller that needs the link has to
        /// attach the item to its profile itself.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem.Profile))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem ToIntuneComplianceProfileSettingItem(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileSettingUi source);

        /// <summary>
        /// This extension method leaves ProfileItemId out of the UI profile. The paired method
        /// below does not set it either, so a round trip returns the server profile with
        /// ProfileItemId at its default.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileUi ToIntuneComplianceProfileUi(this TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceDevicesProfile source);

        /// <summary>
        /// ProfileItemId is left unset here. If the result is used where the id matters, it has to
        /// be copied from the stored profile.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceDevicesProfile ToIntuneComplianceDevicesProfile(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileUi source);

        /// <summary>
        /// The agentless profile follows the same rule as the device profile: ProfileItemId does
        /// not reach the UI.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceAgentlessProfileUi ToIntuneComplianceAgentlessProfileUi(this TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceAgentlessProfile source);

        /// <summary>
        /// On the way back to the agentless server profile, ProfileItemId is again left at its
        /// default.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceAgentlessProfile ToIntuneComplianceAgentlessProfile(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceAgentlessProfileUi source);

        /// <summary>
        /// The device template conversion also drops ProfileItemId when it builds the UI object.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceDeviceTemplateUi ToIntuneComplianceDeviceTemplateUi(this TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceDeviceTemplate source);

        /// <summary>
        /// This is the reverse of the device template conversion. ProfileItemId is not set, so a
        /// round trip through the UI loses it unless the caller restores it.
        /// </summary>
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileBase.ProfileItemId))]
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceDeviceTemplate ToIntuneComplianceDeviceTemplate(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceDeviceTemplateUi source);
    }
}
