/*
 * Converts agent telemetry arrays and several Exchange Online, Intune and directory values into
 * their UI-side types as part of the partial WebMapper class. Every method is a null guard around
 * a single conversion. Arrays are projected element by element through a matching To…Ui method,
 * nullable enums go to MapEnum, and single objects go to their To…Ui converter. A null input never
 * reaches those converters: arrays become an empty array, enums become their zero value, and
 * objects become null. The methods keep no state, so they can be called in any order.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TelemetryInfo = TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // IntuneSettingDependency[] -> IntuneSettingDependencyUi[]
    private static IntuneSettingDependencyUi[] AsAutoMapper241(IntuneSettingDependency[] source)
    {
        // Select calls ToIntuneSettingDependencyUi once per element, and ToArray collects the
        // results. Three dependencies in give three UI items out, in the same order.
        if (source != null)
            return source.Select(x => ToIntuneSettingDependencyUi(x)).ToArray();

        // A null source gives a zero-length array instead of null, so callers can loop over the
        // result without a check. Array.Empty returns a cached shared instance, so this path
        // allocates nothing.
        return Array.Empty<IntuneSettingDependencyUi>();
    }

    // CpuInfo[] -> CpuInfoUi[]
    private static CpuInfoUi[] AsAutoMapper242(TelemetryInfo.CpuInfo[] source)
    {
        // Each CpuInfo passes through ToCpuInfoUi. An empty but non-null source also gives a
        // zero-length result, but ToArray builds a new array rather than reusing the cached one.
        if (source != null)
            return source.Select(x => ToCpuInfoUi(x)).ToArray();

        return Array.Empty<CpuInfoUi>();
    }

    /// <summary>
    /// Same null handling and projection as AsAutoMapper242, for the same CpuInfo to CpuInfoUi
    /// conversion.
    /// </summary>
    private static CpuInfoUi[] AsAutoMapper243(TelemetryInfo.CpuInfo[] source)
    {
        if (source != null)
            return source.Select(x => ToCpuInfoUi(x)).ToArray();

        return Array.Empty<CpuInfoUi>();
    }

    // DiskQueueInfo[] -> DiskQueueInfoUi[]
    private static DiskQueueInfoUi[] AsAutoMapper244(TelemetryInfo.DiskQueueInfo[] source)
    {
        // The output length always equals the input length, because each DiskQueueInfo maps to
        // exactly one DiskQueueInfoUi.
        if (source != null)
            return source.Select(x => ToDiskQueueInfoUi(x)).ToArray();

        return Array.Empty<DiskQueueInfoUi>();
    }

    private static DiskQueueInfoUi[] AsAutoMapper245(TelemetryInfo.DiskQueueInfo[] source)
    {
        if (source != null)
            return source.Select(x => ToDiskQueueInfoUi(x)).ToArray();

        return Array.Empty<DiskQueueInfoUi>();
    }

    // DriveInfo[] -> DriveInfoUi[]
    private static DriveInfoUi[] AsAutoMapper246(TelemetryInfo.DriveInfo[] source)
    {
        // Drives are converted one by one through ToDriveInfoUi, keeping their order in the
        // telemetry array.
        if (source != null)
            return source.Select(x => ToDriveInfoUi(x)).ToArray();

        return Array.Empty<DriveInfoUi>();
    }

    private static DriveInfoUi[] AsAutoMapper247(TelemetryInfo.DriveInfo[] source)
    {
        if (source != null)
            return source.Select(x => ToDriveInfoUi(x)).ToArray();

        return Array.Empty<DriveInfoUi>();
    }

    // GpuInfo[] -> GpuInfoUi[]
    private static GpuInfoUi[] AsAutoMapper248(TelemetryInfo.GpuInfo[] source)
    {
        // Each GpuInfo entry becomes one GpuInfoUi via ToGpuInfoUi.
        if (source != null)
            return source.Select(x => ToGpuInfoUi(x)).ToArray();

        return Array.Empty<GpuInfoUi>();
    }

    private static GpuInfoUi[] AsAutoMapper249(TelemetryInfo.GpuInfo[] source)
    {
        if (source != null)
            return source.Select(x => ToGpuInfoUi(x)).ToArray();

        return Array.Empty<GpuInfoUi>();
    }

    // NetworkInfo[] -> NetworkInfoUi[]
    private static NetworkInfoUi[] AsAutoMapper250(TelemetryInfo.NetworkInfo[] source)
    {
        // Network adapters are projected through ToNetworkInfoUi, so two adapters in give two
        // NetworkInfoUi out.
        if (source != null)
            return source.Select(x => ToNetworkInfoUi(x)).ToArray();

        return Array.Empty<NetworkInfoUi>();
    }

    private static NetworkInfoUi[] AsAutoMapper251(TelemetryInfo.NetworkInfo[] source)
    {
        if (source != null)
            return source.Select(x => ToNetworkInfoUi(x)).ToArray();

        return Array.Empty<NetworkInfoUi>();
    }

    // IntKeyValue[] -> IntKeyValueUi[]
    private static IntKeyValueUi[] AsAutoMapper252(IntKeyValue[] source)
    {
        // IntKeyValue pairs are converted one at a time by ToIntKeyValueUi, so the UI gets an
        // array even when no pairs were sent.
        if (source != null)
            return source.Select(x => ToIntKeyValueUi(x)).ToArray();

        return Array.Empty<IntKeyValueUi>();
    }

    private static IntKeyValueUi[] AsAutoMapper253(IntKeyValue[] source)
    {
        if (source != null)
            return source.Select(x => ToIntKeyValueUi(x)).ToArray();

        return Array.Empty<IntKeyValueUi>();
    }

    // ExchangeOnlineAccountSelectorGroupType? -> EOAccountSelectorGroupType
    // ExchangeOnlineAccountSelectorGroupType? -> ExchangeOnlineAccountSelectorGroupTypeUi
    private static EOAccountSelectorGroupType AsAutoMapper254(ExchangeOnlineAccountSelectorGroupType? source)
    {
        // The parameter is a nullable enum, so only a value that has been set is handed to MapEnum
        // for conversion into EOAccountSelectorGroupType.
        if (source != null)
            return MapEnum<EOAccountSelectorGroupType>(source);

        // With no value, default gives the enum's zero value. An unset group type and one that
        // maps to zero therefore look the same to the caller.
        return default;
    }

    /// <summary>
    /// Same source enum and null rule as AsAutoMapper254, but the target is the UI enum
    /// ExchangeOnlineAccountSelectorGroupTypeUi.
    /// </summary>
    private static ExchangeOnlineAccountSelectorGroupTypeUi AsAutoMapper255(ExchangeOnlineAccountSelectorGroupType? source)
    {
        if (source != null)
            return MapEnum<ExchangeOnlineAccountSelectorGroupTypeUi>(source);

        return default;
    }

    // ExchangeOnlineMailboxTableItem[] -> ExchangeOnlineAccountUi[]
    private static ExchangeOnlineAccountUi[] AsAutoMapper256(ExchangeOnlineMailboxTableItem[] source)
    {
        // Mailbox table rows are turned into account UI items by ToExchangeOnlineAccountUi, one
        // row per item.
        if (source != null)
            return source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();

        return Array.Empty<ExchangeOnlineAccountUi>();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper257(ExchangeOnlineMailboxTableItem[] source)
    {
        if (source != null)
            return source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();

        return Array.Empty<ExchangeOnlineAccountUi>();
    }

    // ExchangeOnlineTransportRuleModeEnum? -> ExchangeOnlineTransportRuleMode
    private static ExchangeOnlineTransportRuleMode AsAutoMapper258(ExchangeOnlineTransportRuleModeEnum? source)
    {
        // An unset transport rule mode falls through to the zero value of
        // ExchangeOnlineTransportRuleMode instead of reaching MapEnum.
        if (source != null)
            return MapEnum<ExchangeOnlineTransportRuleMode>(source);

        return default;
    }

    // CreateUserAutomationIntegrationRequiredFields -> CreateUserAutomationIntegrationRequiredFieldsUi
    private static CreateUserAutomationIntegrationRequiredFieldsUi AsAutoMapper259(CreateUserAutomationIntegrationRequiredFields source)
    {
        // A single object is converted directly rather than projected, and the converter only ever
        // receives a non-null instance.
        if (source != null)
            return ToCreateUserAutomationIntegrationRequiredFieldsUi(source);

        // Unlike the array methods, a missing object stays null here, so callers must null-check
        // the result.
        return null;
    }

    // EmailSignature[] -> EmailSignatureUi[]
    private static EmailSignatureUi[] AsAutoMapper260(EmailSignature[] source)
    {
        // Each EmailSignature is converted by ToEmailSignatureUi, and a null list still comes back
        // as an empty array.
        if (source != null)
            return source.Select(x => ToEmailSignatureUi(x)).ToArray();

        return Array.Empty<EmailSignatureUi>();
    }

    private static EmailSignatureUi[] AsAutoMapper261(EmailSignature[] source)
    {
        if (source != null)
            return source.Select(x => ToEmailSignatureUi(x)).ToArray();

        return Array.Empty<EmailSignatureUi>();
    }

    // ExchangeAccount[] -> ExchangeAccountUi[]
    private static ExchangeAccountUi[] AsAutoMapper262(ExchangeAccount[] source)
    {
        // Exchange accounts are mapped element by element, so the result keeps the source order.
        if (source != null)
            return source.Select(x => ToExchangeAccountUi(x)).ToArray();

        return Array.Empty<ExchangeAccountUi>();
    }

    private static ExchangeAccountUi[] AsAutoMapper263(ExchangeAccount[] source)
    {
        if (source != null)
            return source.Select(x => ToExchangeAccountUi(x)).ToArray();

        return Array.Empty<ExchangeAccountUi>();
    }

    // ExcludedAppsConfig -> ExcludedAppsUi
    private static ExcludedAppsUi AsAutoMapper264(ExcludedAppsConfig source)
    {
        // ExcludedAppsConfig is passed whole to ToExcludedAppsUi. A null config gives a null
        // result, not an empty ExcludedAppsUi.
        if (source != null)
            return ToExcludedAppsUi(source);

        return null;
    }

    // AuthorizationPolicyUserConsent? -> AuthorizationPolicyUserConsentUi
    private static AuthorizationPolicyUserConsentUi AsAutoMapper265(AuthorizationPolicyUserConsent? source)
    {
        // A consent setting that has a value goes through MapEnum. One with no value returns the
        // zero value of AuthorizationPolicyUserConsentUi.
        if (source != null)
            return MapEnum<AuthorizationPolicyUserConsentUi>(source);

        return default;
    }

    // IntuneWindowsAutopilotProfileAssignment[] -> IntuneWindowsAutopilotProfileAssignmentUi[]
    private static IntuneWindowsAutopilotProfileAssignmentUi[] AsAutoMapper266(IntuneWindowsAutopilotProfileAssignment[] source)
    {
        // Autopilot profile assignments are projected one to one through
        // ToIntuneWindowsAutopilotProfileAssignmentUi.
        if (source != null)
            return source.Select(x => ToIntuneWindowsAutopilotProfileAssignmentUi(x)).ToArray();

        return Array.Empty<IntuneWindowsAutopilotProfileAssignmentUi>();
    }

    private static IntuneWindowsAutopilotProfileAssignmentUi[] AsAutoMapper267(IntuneWindowsAutopilotProfileAssignment[] source)
    {
        // Same projection and empty-array fallback as AsAutoMapper266.
        if (source != null)
            return source.Select(x => ToIntuneWindowsAutopilotProfileAssignmentUi(x)).ToArray();

        return Array.Empty<IntuneWindowsAutopilotProfileAssignmentUi>();
    }

}
