/*
 * Converts Microsoft 365 license, offer, subscription, price and filter objects to and from their
 * UI DTOs, as one part of a partial static mapper. Most methods are Mapperly partial declarations
 * whose bodies are generated by matching property names, with attributes that rename or skip
 * properties. Where a target property can't be copied directly, a private Core method maps
 * everything else with that target ignored. A public wrapper then returns null for null input,
 * calls the Core method and fills the skipped property through Safe.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Riok.Mapperly.Abstractions;

using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Picks the conversion by runtime type, testing the arms in order: null stays null, and any
    /// other subtype throws ArgumentOutOfRangeException carrying the type name as the actual value.
    /// </summary>
    public static IIntuneAppConfig ToIIntuneAppConfig(IIntuneAppConfigUi source)
    {
        return source switch
        {
            null => null,
            IntuneWinAppConfigUi a => ToIntuneWinAppConfig(a),
            IntuneMicrosoft365AppConfigUi b => ToIntuneMicrosoft365AppConfig(b),
            _ => throw new ArgumentOutOfRangeException(nameof(source), source.GetType().Name, "Unknown Intune app config type")
        };
    }

    /// <summary>
    /// A null input becomes the shared empty array. Otherwise the result is a new array with the
    /// same bytes, so writes to the result never reach the source.
    /// </summary>
    private static byte[] BytesOrEmpty(byte[]? source)
    {
        return source is null ? Array.Empty<byte>() : (byte[])source.Clone();
    }

    /// <summary>
    /// Behaves the same as BytesOrEmpty.
    /// </summary>
    private static byte[] BytesOrEmptyNotNull(byte[]? source)
    {
        return source is null ? Array.Empty<byte>() : (byte[])source.Clone();
    }

    /// <summary>
    /// An absent provider stays null and the converter is never called with a default value.
    /// </summary>
    private static string? ToNullableTwoFactorProviderNameFromNullable(TwoFactorProviderUi? source)
    {
        return source.HasValue ? ToNullableTwoFactorProviderName(source.Value) : null;
    }

    /// <summary>
    /// Null gives a new empty list; otherwise a new list holds the same strings in the same order,
    /// independent of the source list.
    /// </summary>
    private static List<string> StringListCopy(List<string>? source)
    {
        return source is null ? [] : [.. source];
    }

    private static List<string> StringListCopyNotNull(List<string>? source)
    {
        return source is null ? [] : [.. source];
    }

    /// <summary>
    /// The copy constructor uses the default string comparer, so a source built with, say, a
    /// case-insensitive comparer comes back case-sensitive.
    /// </summary>
    private static Dictionary<string, string> TextSettingsToUi(Dictionary<string, string>? source)
    {
        return source is null ? [] : new Dictionary<string, string>(source);
    }

    private static Dictionary<string, string> TextSettingsFromUi(Dictionary<string, string>? source)
    {
        return source is null ? [] : new Dictionary<string, string>(source);
    }

    /// <summary>
    /// DisplayNameExtraSuffix goes through StringAsIs; all other properties are matched by name.
    /// NotNullIfNotNull tells callers that non-null input yields non-null output.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365Offer.DisplayNameExtraSuffix), nameof(O365OfferUi.DisplayNameExtraSuffix), Use = nameof(StringAsIs))]
    public static partial O365OfferUi? ToO365OfferUi(O365Offer? source);

    /// <summary>
    /// Lacks NotNullIfNotNull, so callers always see a possibly-null result. A bare null argument
    /// is ambiguous between this overload and the O365OfferPriceUi one.
    /// </summary>
    public static partial O365OfferPrice? ToO365OfferPrice(O365OfferPrice? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial RefundableQuantityUi? ToRefundableQuantityUi(RefundableQuantity? source);

    /// <summary>
    /// Offer is left unset here and filled by ToO365LicenseStatisticsItemUi.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreTarget(nameof(O365LicenseStatisticsItemUi.Offer))]
    private static partial O365LicenseStatisticsItemUi? ToO365LicenseStatisticsItemUiCore(O365LicenseStatisticsItem? source);

    public static O365LicenseStatisticsItemUi? ToO365LicenseStatisticsItemUi(O365LicenseStatisticsItem? source)
    {
        // The early return guarantees the Core result is non-null before its Offer is assigned.
        if (source is null)
        {
            return null;
        }

        var destination = ToO365LicenseStatisticsItemUiCore(source);
        var sourceCopy = source;
        // The offer is rebuilt from OfferId alone and mapped, so its contents come from what the
        // O365Offer constructor derives from that id.
        destination.Offer = Safe(() => ToO365OfferUi(new O365Offer(sourceCopy.OfferId)));
        return destination;
    }

    /// <summary>
    /// Extension method that names the Items mapping explicitly.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365LicenseStatistics.Items), nameof(O365LicenseStatisticsUi.Items))]
    public static partial O365LicenseStatisticsUi? ToO365LicenseStatisticsUi(this O365LicenseStatistics? source);

    /// <summary>
    /// DisplayNameExtraSuffix is skipped here and computed in ToO365UserLicenseUi.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreTarget(nameof(O365UserLicenseUi.DisplayNameExtraSuffix))]
    private static partial O365UserLicenseUi? ToO365UserLicenseUiCore(O365UserLicense? source);

    public static O365UserLicenseUi? ToO365UserLicenseUi(O365UserLicense? source)
    {
        if (source is null)
        {
            return null;
        }

        var destination = ToO365UserLicenseUiCore(source);
        var sourceCopy = source;
        // A null OfferId is replaced by an empty string before constructing the offer.
        destination.DisplayNameExtraSuffix = Safe(() => new O365Offer(sourceCopy.OfferId ?? string.Empty).DisplayNameExtraSuffix);
        return destination;
    }

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365UserLicense? ToO365UserLicense(O365UserLicenseUi? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365LicenseServicePlanUi? ToO365LicenseServicePlanUi(O365LicenseServicePlan? source);

    /// <summary>
    /// ServicePlanId passes through GuidOrDefault instead of a direct copy.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365LicenseServicePlanUi.ServicePlanId), nameof(O365LicenseServicePlan.ServicePlanId), Use = nameof(GuidOrDefault))]
    public static partial O365LicenseServicePlan? ToO365LicenseServicePlan(O365LicenseServicePlanUi? source);

    /// <summary>
    /// State is skipped here and filled by ToMosSubscriptionUi.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapperIgnoreTarget(nameof(MosSubscriptionUi.State))]
    private static partial MosSubscriptionUi? ToMosSubscriptionUiCore(MosSubscription? source);

    public static MosSubscriptionUi? ToMosSubscriptionUi(MosSubscription? source)
    {
        if (source is null)
        {
            return null;
        }

        var destination = ToMosSubscriptionUiCore(source);
        // The capture object receives the source before its GetState method group is handed to
        // Safe.
        var stateCapture = new MosSubscriptionStateCapture();
        stateCapture.src = source;
        destination.State = Safe(stateCapture.GetState);
        return destination;
    }

    /// <summary>
    /// Same-type overload without NotNullIfNotNull.
    /// </summary>
    public static partial O365ResourceGroup? ToO365ResourceGroup(O365ResourceGroup? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365ResourceGroupUi? ToO365ResourceGroupUi(O365ResourceGroup? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365ResourceGroup? ToO365ResourceGroup(O365ResourceGroupUi? source);

    /// <summary>
    /// Three properties are named explicitly; the rest map by name.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365Offer.DisplayNameWithExternalExtra), nameof(O365OfferRow.DisplayNameWithExternalExtra))]
    [MapProperty(nameof(O365Offer.LicenseAgreementType), nameof(O365OfferRow.LicenseAgreementType))]
    [MapProperty(nameof(O365Offer.UnitType), nameof(O365OfferRow.UnitType))]
    public static partial O365OfferRow? ToO365OfferRow(O365Offer? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365OfferWithPrerequisites? ToO365OfferWithPrerequisites(O365Offer? source);

    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365Offer.LicenseAgreementType), nameof(O365OfferEditUi.LicenseAgreementType))]
    [MapProperty(nameof(O365Offer.UnitType), nameof(O365OfferEditUi.UnitType))]
    public static partial O365OfferEditUi? ToO365OfferEditUi(O365Offer? source);

    /// <summary>
    /// Reverse of ToO365OfferEditUi, mapping the same two properties explicitly.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365OfferEditUi.LicenseAgreementType), nameof(O365Offer.LicenseAgreementType))]
    [MapProperty(nameof(O365OfferEditUi.UnitType), nameof(O365Offer.UnitType))]
    public static partial O365Offer? ToO365Offer(O365OfferEditUi? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365OfferReferenceUi? ToO365OfferReferenceUi(Office365OfferReference? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial HostingPlanInfoUi? ToHostingPlanInfoUi(HostingPlanInfo? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365OfferPriceUi? ToO365OfferPriceUi(O365OfferPrice? source);

    [return: NotNullIfNotNull(nameof(source))]
    public static partial O365OfferPrice? ToO365OfferPrice(O365OfferPriceUi? source);

    /// <summary>
    /// FilterValue is renamed to Query. The three ignored targets are strings filled by
    /// ToO365OffersFilter.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    [MapProperty(nameof(O365OfferFilter.FilterValue), nameof(O365OffersFilter.Query))]
    [MapperIgnoreTarget(nameof(O365OffersFilter.NotAvailable))]
    [MapperIgnoreTarget(nameof(O365OffersFilter.OnlyInUse))]
    [MapperIgnoreTarget(nameof(O365OffersFilter.ResourceGroup))]
    private static partial O365OffersFilter? ToO365OffersFilterCore(O365OfferFilter? source);

    public static O365OffersFilter? ToO365OffersFilter(O365OfferFilter? source)
    {
        if (source is null)
        {
            return null;
        }

        var destination = ToO365OffersFilterCore(source);
        var sourceCopy = source;
        // Flags become text: true gives bool's invariant "True", and false gives an empty string.
        destination.NotAvailable = Safe(() => sourceCopy.NotAvailableOnly ? true.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
        destination.OnlyInUse = Safe(() => sourceCopy.InUseOnly ? true.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
        // For example, NotAvailableOnly = true, InUseOnly = false and ResourceGroup = None yield
        // NotAvailable "True", OnlyInUse "" and ResourceGroup "". Any other group is sent as its
        // enum ToString text.
        destination.ResourceGroup = Safe(() => sourceCopy.ResourceGroup != O365ResourceGroupsUi.None ? sourceCopy.ResourceGroup.ToString() : string.Empty);
        return destination;
    }

    /// <summary>
    /// Generated by matching property names between Meter and MeterRow.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial MeterRow? ToMeterRow(Meter? source);

    /// <summary>
    /// Generated by matching property names between Rate and RateUi.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial RateUi? ToRateUi(Rate? source);
}
