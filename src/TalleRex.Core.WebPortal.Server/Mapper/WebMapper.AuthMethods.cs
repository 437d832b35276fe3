/*
 * Converts Microsoft Entra authentication-method models, OneDrive info and ManageEngine SDP to
 * ConnectWise mapping records between the provider and server types and the web portal DTOs. It
 * works in both directions. Most members are partial declarations whose bodies come from
 * Riok.Mapperly, with the ignore attributes choosing which properties it skips. The email and
 * temporary-access-pass conversions to UI types are extension methods; the others are called as
 * plain static methods. The ManageEngine mapping to the UI is the one hand-written path. It calls
 * its private core mapping first and then fills two display properties that the core mapping is
 * told to leave alone.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.EnterpriseServer.Base.ManageEngine;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.AuthMethod"/> variants to their
/// <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.AuthMethodUi"/>
/// counterparts and back.
/// </summary>
public static partial class WebMapper
{
    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.EmailAuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.EmailAuthMethodUi? ToEmailAuthMethodUi(this Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.EmailAuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod? ToEmailAuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.EmailAuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.TemporaryAccessPassAuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.TemporaryAccessPassAuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.TemporaryAccessPassAuthMethodUi? ToTemporaryAccessPassAuthMethodUi(this Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.TemporaryAccessPassAuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.TemporaryAccessPassAuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.TemporaryAccessPassAuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.TemporaryAccessPassAuthMethod? ToTemporaryAccessPassAuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.TemporaryAccessPassAuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.MicrosoftAuthenticatorAuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.MicrosoftAuthenticatorAuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.MicrosoftAuthenticatorAuthMethodUi? ToMicrosoftAuthenticatorAuthMethodUi(Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.MicrosoftAuthenticatorAuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.MicrosoftAuthenticatorAuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.MicrosoftAuthenticatorAuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.MicrosoftAuthenticatorAuthMethod? ToMicrosoftAuthenticatorAuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.MicrosoftAuthenticatorAuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.Fido2AuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.Fido2AuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.Fido2AuthMethodUi? ToFido2AuthMethodUi(Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.Fido2AuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.Fido2AuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.Fido2AuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.Fido2AuthMethod? ToFido2AuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.Fido2AuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.SoftwareOathAuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.SoftwareOathAuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.SoftwareOathAuthMethodUi? ToSoftwareOathAuthMethodUi(Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.SoftwareOathAuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.SoftwareOathAuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.SoftwareOathAuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.SoftwareOathAuthMethod? ToSoftwareOathAuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.SoftwareOathAuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.WindowsHelloForBusinessAuthMethod"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.WindowsHelloForBusinessAuthMethodUi"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.WindowsHelloForBusinessAuthMethodUi? ToWindowsHelloForBusinessAuthMethodUi(Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.WindowsHelloForBusinessAuthMethod? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.WindowsHelloForBusinessAuthMethodUi"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.WindowsHelloForBusinessAuthMethod"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.WindowsHelloForBusinessAuthMethod? ToWindowsHelloForBusinessAuthMethod(Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods.WindowsHelloForBusinessAuthMethodUi? source);

    /// <summary>Maps <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365OneDriveInfo"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow"/>.</summary>
    public static partial Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow? ToO365OneDriveInfoRow(Providers.Base.MicrosoftOnlineServices.Office365.O365OneDriveInfo? source);

    /// <summary>Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow"/> → <see cref="TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365OneDriveInfo"/>.</summary>
    public static partial Providers.Base.MicrosoftOnlineServices.Office365.O365OneDriveInfo? ToO365OneDriveInfo(Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow? source);

    /// <summary>
    /// Core Mapperly mapping for <see cref="ManageEngineSdpConnectWiseMapping"/> → <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi"/>.
    /// Computed properties (<c>ManageEngineValue</c>, <c>CwValue</c>) are populated separately in <see cref="ToManageEngineSdpConnectWiseMappingUi"/>.
    /// </summary>
    [MapperIgnoreTarget(nameof(Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi.ManageEngineValue))]
    [MapperIgnoreTarget(nameof(Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi.CwValue))]
    [MapperIgnoreSource(nameof(ManageEngineSdpConnectWiseMapping.WebPortalBaseUrl))]
    [MapperIgnoreSource(nameof(ManageEngineSdpConnectWiseMapping.IsNew))]
    [MapperIgnoreSource(nameof(ManageEngineSdpConnectWiseMapping.HintMsg))]
    private static partial Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi? ToManageEngineSdpConnectWiseMappingUiCore(ManageEngineSdpConnectWiseMapping? source);

    /// <summary>
    /// Convenience wrapper around <see cref="ToManageEngineSdpConnectWiseMappingUiCore"/> that also populates
    /// the <c>ManageEngineValue</c> and <c>CwValue</c> computed properties from <c>FromValue</c> / <c>ToValue</c>.
    /// </summary>
    public static Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi? ToManageEngineSdpConnectWiseMappingUi(ManageEngineSdpConnectWiseMapping? source)
    {
        // A null source returns null at once, before the core mapping runs. The lambdas below read
        // source.MappingType and the value fields, so they depend on source being non-null from
        // here on.
        if (source is null) return null;
        // Because source is known to be non-null here, the core result is treated as non-null so
        // its two ignored display properties can be assigned. The core mapping does not copy
        // WebPortalBaseUrl, IsNew or HintMsg, so the result carries none of them.
        var result = ToManageEngineSdpConnectWiseMappingUiCore(source)!;
        // ManageEngineValue depends on the mapping type. For MatchingSerialNumberByInventory it
        // takes ToValue, and for every other type it takes FromValue. For example, with FromValue
        // "A" and ToValue "B", an inventory serial-number mapping gives "B" and any other mapping
        // gives "A". The selection runs inside Safe<string> rather than being assigned directly.
        result.ManageEngineValue = Safe<string>(() => source.MappingType == EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingType.MatchingSerialNumberByInventory
            ? source.ToValue
            : source.FromValue);
        // CwValue uses the same condition with the branches swapped, so it is fed from the
        // opposite source field to ManageEngineValue. Continuing the example of FromValue "A" and
        // ToValue "B", an inventory serial-number mapping gives CwValue "A" and any other type
        // gives "B". The ManageEngine value therefore sits on the To side for that type and on the
        // From side for all others. If a mapping type is added or renamed, both conditions must
        // change together, or the two display columns could end up showing the same field.
        result.CwValue = Safe<string>(() => source.MappingType == EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingType.MatchingSerialNumberByInventory
            ? source.FromValue
            : source.ToValue);
        // The returned DTO holds the Mapperly-copied fields plus the two derived display values.
        // Going the other way, ToManageEngineSdpConnectWiseMappingCore ignores ManageEngineValue
        // and CwValue as sources, so a change to either display value does not reach FromValue or
        // ToValue. It also leaves IsNew and WebPortalBaseUrl unset on the model it builds. A round
        // trip through these two methods therefore drops those two fields as well as HintMsg,
        // which the forward mapping skips.
        return result;
    }

    /// <summary>
    /// Core Mapperly mapping for <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi"/> → <see cref="ManageEngineSdpConnectWiseMapping"/>.
    /// Computed display properties are intentionally ignored as they have no corresponding target properties.
    /// </summary>
    [MapperIgnoreSource(nameof(Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi.ManageEngineValue))]
    [MapperIgnoreSource(nameof(Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi.CwValue))]
    [MapperIgnoreTarget(nameof(ManageEngineSdpConnectWiseMapping.IsNew))]
    [MapperIgnoreTarget(nameof(ManageEngineSdpConnectWiseMapping.WebPortalBaseUrl))]
    private static partial ManageEngineSdpConnectWiseMapping? ToManageEngineSdpConnectWiseMappingCore(Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi? source);
}
