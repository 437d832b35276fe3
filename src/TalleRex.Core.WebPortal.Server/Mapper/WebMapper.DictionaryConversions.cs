/*
 * Null-safe collection conversions for the WebMapper partial class. Each helper takes an array,
 * list, sequence or dictionary and always returns a newly built collection, and it gives an empty
 * collection instead of null when the source is null. Element-mapping helpers pass every item, in
 * source order, to the matching single-item To… converter and materialize the results with ToArray
 * or ToList. Identity and dictionary helpers copy entries unchanged. Many helpers share an
 * identical body with a neighbour, so a change to one conversion rule usually has to be made in
 * both. No state is kept between calls.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ResourcesChart;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{

    #region Classes

    /// <summary>
    /// Builds a new array holding ToUrlRewriteRuleUi's result for each rule, in the same order, so
    /// a three-rule source gives exactly three entries. Null elements are still handed to the
    /// converter. A null source array yields an empty array, never null, so the result can be
    /// assigned to a UI property without a check.
    /// </summary>
    private static UrlRewriteRuleUi[] AsAutoMapper329(UrlRewriteRule[] source)
        => source != null ? source.Select(x => ToUrlRewriteRuleUi(x)).ToArray() : [];

    /// <summary>
    /// Same body as AsAutoMapper329; the two give equal results only while both are edited
    /// together.
    /// </summary>
    private static UrlRewriteRuleUi[] AsAutoMapper330(UrlRewriteRule[] source)
        => source != null ? source.Select(x => ToUrlRewriteRuleUi(x)).ToArray() : [];

    /// <summary>
    /// ToArray runs the lazy Select at once, so ToUrlRewriteServerVariableUi is called once per
    /// element here, not later when the array is read.
    /// </summary>
    private static UrlRewriteServerVariableUi[] AsAutoMapper331(UrlRewriteServerVariable[] source)
        => source != null ? source.Select(x => ToUrlRewriteServerVariableUi(x)).ToArray() : [];

    /// <summary>
    /// Same body as AsAutoMapper331.
    /// </summary>
    private static UrlRewriteServerVariableUi[] AsAutoMapper332(UrlRewriteServerVariable[] source)
        => source != null ? source.Select(x => ToUrlRewriteServerVariableUi(x)).ToArray() : [];

    #endregion

    #region Records

    /// <summary>
    /// Returns a separate array with the same characters, so writing into the result never alters
    /// the source buffer; a null source becomes a zero-length array.
    /// </summary>
    private static char[] AsAutoMapper333(char[] source)
        => source != null ? source.Select(x => x).ToArray() : [];

    /// <summary>
    /// The null check is needed because the Dictionary copy constructor throws
    /// ArgumentNullException on null. The copy uses the default string comparer, not the source's.
    /// A source built with StringComparer.OrdinalIgnoreCase that finds "Feature" when asked for
    /// "feature" will not find it in the copy.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, bool> AsAutoMapper334(
        System.Collections.Generic.Dictionary<string, bool> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, bool>(source)
            : new System.Collections.Generic.Dictionary<string, bool>();

    /// <summary>
    /// Same body as AsAutoMapper334, with the same comparer caveat.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, bool> AsAutoMapper335(
        System.Collections.Generic.Dictionary<string, bool> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, bool>(source)
            : new System.Collections.Generic.Dictionary<string, bool>();

    /// <summary>
    /// The values are doubles, so the copy is fully independent: adding, removing or changing an
    /// entry in one dictionary leaves the other untouched.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, double> AsAutoMapper336(
        System.Collections.Generic.Dictionary<string, double> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, double>(source)
            : new System.Collections.Generic.Dictionary<string, double>();

    /// <summary>
    /// Integer values are copied, so later edits to either dictionary do not reach the other.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> AsAutoMapper337(
        System.Collections.Generic.Dictionary<string, int> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, int>(source)
            : new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// Same body as AsAutoMapper337.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> AsAutoMapper338(
        System.Collections.Generic.Dictionary<string, int> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, int>(source)
            : new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// String values are shared by reference, which has no visible effect because strings are
    /// immutable; the default-comparer caveat applies here too.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> AsAutoMapper339(
        System.Collections.Generic.Dictionary<string, string> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, string>(source)
            : new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>
    /// Same body as AsAutoMapper339.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> AsAutoMapper340(
        System.Collections.Generic.Dictionary<string, string> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, string>(source)
            : new System.Collections.Generic.Dictionary<string, string>();

    #endregion

    #region API

    /// <summary>
    /// Same shallow copy as the bool helpers in the Records region; a null source gives a new empty
    /// dictionary.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, bool> AsAutoMapper341(
        System.Collections.Generic.Dictionary<string, bool> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, bool>(source)
            : new System.Collections.Generic.Dictionary<string, bool>();

    /// <summary>
    /// Independent copy of the double entries, using the default key comparer.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, double> AsAutoMapper342(
        System.Collections.Generic.Dictionary<string, double> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, double>(source)
            : new System.Collections.Generic.Dictionary<string, double>();

    /// <summary>
    /// Independent copy of the integer entries, using the default key comparer.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> AsAutoMapper343(
        System.Collections.Generic.Dictionary<string, int> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, int>(source)
            : new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// Copies string pairs into a new dictionary that uses the default ordinal, case-sensitive key
    /// comparison.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> AsAutoMapper344(
        System.Collections.Generic.Dictionary<string, string> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, string>(source)
            : new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>
    /// Same body as AsAutoMapper344.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> AsAutoMapper345(
        System.Collections.Generic.Dictionary<string, string> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<string, string>(source)
            : new System.Collections.Generic.Dictionary<string, string>();

    #endregion

    #region System.Collections.Generic => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Declared to return the interface, but it always builds a concrete Dictionary, whatever
    /// IDictionary implementation is passed in. A SortedDictionary source, for example, comes back
    /// as a Dictionary whose enumeration order is not guaranteed to follow DayOfWeek order.
    /// </summary>
    private static System.Collections.Generic.IDictionary<DayOfWeek, int> AsAutoMapper346(
        System.Collections.Generic.IDictionary<DayOfWeek, int> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<DayOfWeek, int>(source)
            : new System.Collections.Generic.Dictionary<DayOfWeek, int>();

    /// <summary>
    /// Same body as AsAutoMapper346.
    /// </summary>
    private static System.Collections.Generic.IDictionary<DayOfWeek, int> AsAutoMapper347(
        System.Collections.Generic.IDictionary<DayOfWeek, int> source)
        => source != null
            ? new System.Collections.Generic.Dictionary<DayOfWeek, int>(source)
            : new System.Collections.Generic.Dictionary<DayOfWeek, int>();

    #endregion

    #region TalleRex.EnterpriseServer.Base.Servers => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Enumerates the source sequence exactly once while building the list. A lazily produced
    /// sequence is therefore evaluated here, and the returned List is unaffected by later changes
    /// to the source.
    /// </summary>
    private static System.Collections.Generic.List<DomainUi> AsAutoMapper348(System.Collections.Generic.IEnumerable<DomainInfo> source)
        => source != null ? source.Select(x => ToDomainUi(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper348.
    /// </summary>
    private static System.Collections.Generic.List<DomainUi> AsAutoMapper349(System.Collections.Generic.IEnumerable<DomainInfo> source)
        => source != null ? source.Select(x => ToDomainUi(x)).ToList() : [];

    #endregion

    #region TalleRex.EnterpriseServer.Base.WindowsAgent => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Each DeviceLoadedUserInfo goes through ToLoadedUserUi, and the results are materialized into
    /// an array of the same length and order.
    /// </summary>
    private static LoadedUserUi[] AsAutoMapper350(System.Collections.Generic.IEnumerable<DeviceLoadedUserInfo> source)
        => source != null ? source.Select(x => ToLoadedUserUi(x)).ToArray() : [];

    /// <summary>
    /// Same body as AsAutoMapper350.
    /// </summary>
    private static LoadedUserUi[] AsAutoMapper351(System.Collections.Generic.IEnumerable<DeviceLoadedUserInfo> source)
        => source != null ? source.Select(x => ToLoadedUserUi(x)).ToArray() : [];

    #endregion

    #region TalleRex.Core.WebPortal.Dto => TalleRex.EnterpriseServer.Base

    /// <summary>
    /// Identity projection: it creates a new List holding the same strings, so the caller can add
    /// or remove items without affecting the source.
    /// </summary>
    private static System.Collections.Generic.List<string> AsAutoMapper352(System.Collections.Generic.IEnumerable<string> source)
        => source != null ? source.Select(x => x).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper352.
    /// </summary>
    private static System.Collections.Generic.List<string> AsAutoMapper353(System.Collections.Generic.IEnumerable<string> source)
        => source != null ? source.Select(x => x).ToList() : [];

    #endregion

    #region TalleRex.Core.WebPortal.Dto => TalleRex.EnterpriseServer.Base.AssetManager

    /// <summary>
    /// Conversion runs from UI to server here: each AssetManagerAssetPropertyUi goes through
    /// ToAssetManagerAssetProperty. The IList parameter also accepts arrays, and the result is
    /// always a List.
    /// </summary>
    private static System.Collections.Generic.List<AssetManagerAssetProperty> AsAutoMapper354(System.Collections.Generic.IList<AssetManagerAssetPropertyUi> source)
        => source != null ? source.Select(x => ToAssetManagerAssetProperty(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper354.
    /// </summary>
    private static System.Collections.Generic.List<AssetManagerAssetProperty> AsAutoMapper355(System.Collections.Generic.IList<AssetManagerAssetPropertyUi> source)
        => source != null ? source.Select(x => ToAssetManagerAssetProperty(x)).ToList() : [];

    #endregion

    #region TalleRex.EnterpriseServer.Base.Auth => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Maps every ExternalAuthResultPeer through ToExternalAuthResultPeerUi into an array,
    /// preserving order; null becomes an empty array.
    /// </summary>
    private static ExternalAuthResultPeerUi[] AsAutoMapper356(System.Collections.Generic.IList<ExternalAuthResultPeer> source)
        => source != null ? source.Select(x => ToExternalAuthResultPeerUi(x)).ToArray() : [];

    /// <summary>
    /// Same body as AsAutoMapper356.
    /// </summary>
    private static ExternalAuthResultPeerUi[] AsAutoMapper357(System.Collections.Generic.IList<ExternalAuthResultPeer> source)
        => source != null ? source.Select(x => ToExternalAuthResultPeerUi(x)).ToArray() : [];

    #endregion

    #region TalleRex.EnterpriseServer.Base.ResourcesChart => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Each ResourcesItemChart becomes a ResourcesItemChartUi, and the list keeps the source order.
    /// </summary>
    private static System.Collections.Generic.List<ResourcesItemChartUi> AsAutoMapper358(System.Collections.Generic.IList<ResourcesItemChart> source)
        => source != null ? source.Select(x => ToResourcesItemChartUi(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper358.
    /// </summary>
    private static System.Collections.Generic.List<ResourcesItemChartUi> AsAutoMapper359(System.Collections.Generic.IList<ResourcesItemChart> source)
        => source != null ? source.Select(x => ToResourcesItemChartUi(x)).ToList() : [];

    #endregion

    #region System.Collections.Generic => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Returns an IList backed by a new List&lt;int&gt;. The empty case builds the List explicitly,
    /// which has the same effect as the collection expression used elsewhere.
    /// </summary>
    private static System.Collections.Generic.IList<int> AsAutoMapper360(System.Collections.Generic.IList<int> source)
        => source != null
            ? source.Select(x => x).ToList()
            : new System.Collections.Generic.List<int>();

    #endregion

    #region TalleRex.EnterpriseServer.Base.ConnectWise => TalleRex.Core.WebPortal.Dto

    /// <summary>
    /// Read-only source lists are turned into a mutable List of UI items, so the caller may edit
    /// the result without touching the source.
    /// </summary>
    private static System.Collections.Generic.List<MemberCountMetricUi> AsAutoMapper361(
        System.Collections.Generic.IReadOnlyList<MemberCountMetric> source)
        => source != null ? source.Select(x => ToMemberCountMetricUi(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper361.
    /// </summary>
    private static System.Collections.Generic.List<MemberCountMetricUi> AsAutoMapper362(
        System.Collections.Generic.IReadOnlyList<MemberCountMetric> source)
        => source != null ? source.Select(x => ToMemberCountMetricUi(x)).ToList() : [];

    /// <summary>
    /// Each ServiceWatchTechnicianMetrics is passed to ToServiceWatchTechnicianMetricsUi, one
    /// output per input.
    /// </summary>
    private static System.Collections.Generic.List<ServiceWatchTechnicianMetricsUi> AsAutoMapper363(
        System.Collections.Generic.IReadOnlyList<ServiceWatchTechnicianMetrics> source)
        => source != null ? source.Select(x => ToServiceWatchTechnicianMetricsUi(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper363.
    /// </summary>
    private static System.Collections.Generic.List<ServiceWatchTechnicianMetricsUi> AsAutoMapper364(
        System.Collections.Generic.IReadOnlyList<ServiceWatchTechnicianMetrics> source)
        => source != null ? source.Select(x => ToServiceWatchTechnicianMetricsUi(x)).ToList() : [];

    #endregion

    #region TalleRex.Core.WebPortal.Dto => TalleRex.EnterpriseServer.Base.AssetManager

    /// <summary>
    /// Takes a concrete List of ArchivedAssetLogsUi, so a caller holding another collection type
    /// must build a List first. Each entry goes through ToArchivedAssetLogs.
    /// </summary>
    private static System.Collections.Generic.List<ArchivedAssetLogs> AsAutoMapper365(System.Collections.Generic.List<ArchivedAssetLogsUi> source)
        => source != null ? source.Select(x => ToArchivedAssetLogs(x)).ToList() : [];

    /// <summary>
    /// Same body as AsAutoMapper365.
    /// </summary>
    private static System.Collections.Generic.List<ArchivedAssetLogs> AsAutoMapper366(System.Collections.Generic.List<ArchivedAssetLogsUi> source)
        => source != null ? source.Select(x => ToArchivedAssetLogs(x)).ToList() : [];

    #endregion
}
