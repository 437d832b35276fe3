/*
 * Declares compile-time generated conversions between the web portal's Intune DTOs and the
 * enterprise-server and provider models, in both directions, so controllers can move Intune data
 * across the API boundary without hand-written copying. Each partial method body is produced by
 * the Mapperly source generator from the signature and attributes alone. Where a nested property's
 * type matches another mapping declared in this class, the generator reuses that method. This lets
 * the profile, template and settings graphs convert through the smaller mappings further down.
 * Attributes change how individual members are matched or skipped.
 */
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Both parameter and return are nullable, so the generated body returns null for a null source
    /// instead of throwing. The same holds for every nullable-to-nullable pair below.
    /// </summary>
    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSetting? ToIntuneSetting(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingUi? source);

    /// <summary>
    /// Reverse of ToIntuneSetting. Keep the two in step when a property is added on either side, or
    /// round trips silently drop that value.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingUi? ToIntuneSettingUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSetting? source);

    /// <summary>
    /// TextSettings is not mapped automatically. The generator calls TextSettingsToUi for that
    /// member, so any change to the TextSettings shape must be handled in that method. All other
    /// properties are matched by name.
    /// </summary>
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceIntuneSettings.TextSettings),
        nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceIntuneSettingsUi.TextSettings),
        Use = nameof(TextSettingsToUi))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceIntuneSettingsUi? ToDeviceIntuneSettingsUi(
        this TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceIntuneSettings? source);

    /// <summary>
    /// Mirrors the previous mapping. TextSettings goes through TextSettingsFromUi so that saving a
    /// UI edit converts that collection back symmetrically.
    /// </summary>
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceIntuneSettingsUi.TextSettings),
        nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceIntuneSettings.TextSettings),
        Use = nameof(TextSettingsFromUi))]
    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceIntuneSettings? ToDeviceIntuneSettings(
        this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceIntuneSettingsUi? source);


    /// <summary>
    /// Imported items map property by property. ToImportedIntuneSettingsUi can reuse this method
    /// for nested items of the matching type.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ImportedItemUi? ToImportedItemUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.ImportedItem? source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.ImportedItem? ToImportedItem(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ImportedItemUi? source);

    /// <summary>
    /// Declared as an extension so callers can write source.ToImportedIntuneSettingsUi(). The
    /// reverse mapping below is a plain static call.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ImportedIntuneSettingsUi? ToImportedIntuneSettingsUi(
        this TalleRex.EnterpriseServer.Base.WindowsAgent.ImportedIntuneSettings? source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.ImportedIntuneSettings? ToImportedIntuneSettings(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ImportedIntuneSettingsUi? source);


    /// <summary>
    /// Enum conversions take and return non-nullable values, so no null handling is generated. The
    /// generator's configured enum strategy decides how members are matched.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi ToIntuneSettingsPlatformTypeUi(
                TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingsPlatformType source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingsPlatformType ToIntuneSettingsPlatformType(
        this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi source);

    /// <summary>
    /// Ownership type conversions follow the same enum rules as the platform type pair above.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceOwnershipTypeUi ToIntuneDeviceOwnershipTypeUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceOwnershipType source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceOwnershipType ToIntuneDeviceOwnershipType(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceOwnershipTypeUi source);

    /// <summary>
    /// Template settings are mapped individually so that the template mappings below can convert
    /// their setting lists element by element.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateSettingUi? ToIntuneDeviceTemplateSettingUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplateSetting? source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplateSetting? ToIntuneDeviceTemplateSetting(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateSettingUi? source);

    /// <summary>
    /// Extension-form pair for whole device templates, used in both directions.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateUi? ToIntuneDeviceTemplateUi(
        this TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplate? source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplate? ToIntuneDeviceTemplate(
        this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateUi? source);

    /// <summary>
    /// These settings-catalog value types come from the provider layer rather than the enterprise
    /// server. They build up from simple and choice values to setting instances, profile settings
    /// and finally device profiles.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSimpleSettingValueUi? ToIntuneSimpleSettingValueUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneSimpleSettingValue? source);

    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneSimpleSettingValue? ToIntuneSimpleSettingValue(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSimpleSettingValueUi? source);

    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneChoiceSettingValueUi? ToIntuneChoiceSettingValueUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneChoiceSettingValue? source);

    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneChoiceSettingValue? ToIntuneChoiceSettingValue(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneChoiceSettingValueUi? source);

    /// <summary>
    /// Setting instances can hold the simple and choice value types declared just above, so those
    /// mappings are available for nested conversion.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingInstanceUi? ToIntuneSettingInstanceUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneSettingInstance? source);

    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneSettingInstance? ToIntuneSettingInstance(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingInstanceUi? source);

    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceProfileSettingUi? ToIntuneDeviceProfileSettingUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneDeviceProfileSetting? source);

    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneDeviceProfileSetting? ToIntuneDeviceProfileSetting(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceProfileSettingUi? source);

    /// <summary>
    /// Top of the provider-side profile graph. Its nested settings convert through
    /// ToIntuneDeviceProfileSettingUi where the types match.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDevicesProfileUi? ToIntuneDevicesProfileUi(
        TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneDevicesProfile? source);

    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneDevicesProfile? ToIntuneDevicesProfile(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDevicesProfileUi? source);

    /// <summary>
    /// Agentless device profiles come from the enterprise-server model and are exposed as
    /// extensions in both directions.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneAgentlessDeviceProfileUi? ToIntuneAgentlessDeviceProfileUi(
        this TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneAgentlessDeviceProfile? source);

    public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneAgentlessDeviceProfile? ToIntuneAgentlessDeviceProfile(
        this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneAgentlessDeviceProfileUi? source);

    /// <summary>
    /// OdataType and IsAssigned have no counterpart on IntuneAppUi. Ignoring them stops the
    /// generator from reporting unmapped source members. The source is non-nullable, so callers
    /// must pass a non-null app.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Intune.IntuneApp.OdataType))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Intune.IntuneApp.IsAssigned))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi ToIntuneAppUi(
        this TalleRex.EnterpriseServer.Base.Intune.IntuneApp source);
}
