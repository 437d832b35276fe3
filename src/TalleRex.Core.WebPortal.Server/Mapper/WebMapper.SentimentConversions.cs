/*
 * Converts lists of server-side objects into the list types used by the web portal: sentiment
 * series, daily counts, contributor sentiment, product prices and quantity intervals, Safe Links
 * URL entries, and user-role bulk check, fix, skip and change records. Every method takes one list
 * and returns a new list. Each element is passed to the matching single-item To... converter of
 * the partial WebMapper class, and element order is kept. A null input list yields an empty list
 * rather than null, so callers can iterate the result without a check. The methods come in pairs
 * with the same source type, target type and body, share no state and need no call order.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Null becomes a new empty list, not null. Otherwise ToList builds a new list, so the
        /// caller never receives the source instance back. Three input series give three output
        /// series in the same order.
        /// </summary>
        private static List<CustomerSentimentSeriesUi> AsAutoMapper481(List<CustomerSentimentSeries> source) =>
            source == null
                ? new List<CustomerSentimentSeriesUi>()
                : source.Select(x => ToCustomerSentimentSeriesUi(x)).ToList();

        /// <summary>
        /// Same body as AsAutoMapper481, so changing how one converts series lists leaves the other
        /// as it is.
        /// </summary>
        private static List<CustomerSentimentSeriesUi> AsAutoMapper482(List<CustomerSentimentSeries> source) =>
            source == null
                ? new List<CustomerSentimentSeriesUi>()
                : source.Select(x => ToCustomerSentimentSeriesUi(x)).ToList();

        /// <summary>
        /// Each DailySentimentCount goes through ToDailySentimentCountUi. A list of seven daily
        /// counts yields seven UI counts, and an empty or null list yields zero.
        /// </summary>
        private static List<DailySentimentCountUi> AsAutoMapper483(List<DailySentimentCount> source) =>
            source == null
                ? new List<DailySentimentCountUi>()
                : source.Select(x => ToDailySentimentCountUi(x)).ToList();

        private static List<DailySentimentCountUi> AsAutoMapper484(List<DailySentimentCount> source) =>
            source == null
                ? new List<DailySentimentCountUi>()
                : source.Select(x => ToDailySentimentCountUi(x)).ToList();

        /// <summary>
        /// Elements are mapped one to one, so the result count always equals the source count, or
        /// zero for null.
        /// </summary>
        private static List<ResourceSentimentSeriesUi> AsAutoMapper485(List<ResourceSentimentSeries> source) =>
            source == null
                ? new List<ResourceSentimentSeriesUi>()
                : source.Select(x => ToResourceSentimentSeriesUi(x)).ToList();

        private static List<ResourceSentimentSeriesUi> AsAutoMapper486(List<ResourceSentimentSeries> source) =>
            source == null
                ? new List<ResourceSentimentSeriesUi>()
                : source.Select(x => ToResourceSentimentSeriesUi(x)).ToList();

        /// <summary>
        /// Element handling, including any null entries, is left entirely to
        /// ToTopContributorSentimentUi.
        /// </summary>
        private static List<TopContributorSentimentUi> AsAutoMapper487(List<TopContributorSentiment> source) =>
            source == null
                ? new List<TopContributorSentimentUi>()
                : source.Select(x => ToTopContributorSentimentUi(x)).ToList();

        private static List<TopContributorSentimentUi> AsAutoMapper488(List<TopContributorSentiment> source) =>
            source == null
                ? new List<TopContributorSentimentUi>()
                : source.Select(x => ToTopContributorSentimentUi(x)).ToList();

        /// <summary>
        /// A null price list becomes an empty List that the caller can add entries to.
        /// </summary>
        private static List<ProductPriceEditModel> AsAutoMapper489(List<ProductPrice> source) =>
            source == null
                ? new List<ProductPriceEditModel>()
                : source.Select(x => ToProductPriceEditModel(x)).ToList();

        private static List<ProductPriceEditModel> AsAutoMapper490(List<ProductPrice> source) =>
            source == null
                ? new List<ProductPriceEditModel>()
                : source.Select(x => ToProductPriceEditModel(x)).ToList();

        /// <summary>
        /// Quantity intervals keep their source order, since Select and ToList do not sort.
        /// </summary>
        private static List<ProductPriceQuantityIntervalEditModel> AsAutoMapper491(List<ProductPriceQuantityInterval> source) =>
            source == null
                ? new List<ProductPriceQuantityIntervalEditModel>()
                : source.Select(x => ToProductPriceQuantityIntervalEditModel(x)).ToList();

        private static List<ProductPriceQuantityIntervalEditModel> AsAutoMapper492(List<ProductPriceQuantityInterval> source) =>
            source == null
                ? new List<ProductPriceQuantityIntervalEditModel>()
                : source.Select(x => ToProductPriceQuantityIntervalEditModel(x)).ToList();

        /// <summary>
        /// Converts Safe Links do-not-rewrite URL entries with
        /// ToMicrosoft365SecuritySafeLinksUrlsUi, and null gives an empty list.
        /// </summary>
        private static List<Microsoft365SecuritySafeLinksUrlsUi> AsAutoMapper493(List<EsSafeLinksDoNotRewriteUrlsModel> source) =>
            source == null
                ? new List<Microsoft365SecuritySafeLinksUrlsUi>()
                : source.Select(x => ToMicrosoft365SecuritySafeLinksUrlsUi(x)).ToList();

        private static List<Microsoft365SecuritySafeLinksUrlsUi> AsAutoMapper494(List<EsSafeLinksDoNotRewriteUrlsModel> source) =>
            source == null
                ? new List<Microsoft365SecuritySafeLinksUrlsUi>()
                : source.Select(x => ToMicrosoft365SecuritySafeLinksUrlsUi(x)).ToList();

        private static List<UserRoleBulkCheckUserUi> AsAutoMapper495(List<UserRoleBulkCheckUser> source) =>
            source == null
                ? new List<UserRoleBulkCheckUserUi>()
                : source.Select(x => ToUserRoleBulkCheckUserUi(x)).ToList();

        private static List<UserRoleBulkCheckUserUi> AsAutoMapper496(List<UserRoleBulkCheckUser> source) =>
            source == null
                ? new List<UserRoleBulkCheckUserUi>()
                : source.Select(x => ToUserRoleBulkCheckUserUi(x)).ToList();

        /// <summary>
        /// The returned list is separate from the source, so adding or removing items on either
        /// side does not affect the other.
        /// </summary>
        private static List<UserRoleBulkFixGroupUi> AsAutoMapper497(List<UserRoleBulkFixGroup> source) =>
            source == null
                ? new List<UserRoleBulkFixGroupUi>()
                : source.Select(x => ToUserRoleBulkFixGroupUi(x)).ToList();

        private static List<UserRoleBulkFixGroupUi> AsAutoMapper498(List<UserRoleBulkFixGroup> source) =>
            source == null
                ? new List<UserRoleBulkFixGroupUi>()
                : source.Select(x => ToUserRoleBulkFixGroupUi(x)).ToList();

        /// <summary>
        /// Skipped records map one to one via ToUserRoleBulkSkippedUi, so counts on both sides
        /// match.
        /// </summary>
        private static List<UserRoleBulkSkippedUi> AsAutoMapper499(List<UserRoleBulkSkipped> source) =>
            source == null
                ? new List<UserRoleBulkSkippedUi>()
                : source.Select(x => ToUserRoleBulkSkippedUi(x)).ToList();

        private static List<UserRoleBulkSkippedUi> AsAutoMapper500(List<UserRoleBulkSkipped> source) =>
            source == null
                ? new List<UserRoleBulkSkippedUi>()
                : source.Select(x => ToUserRoleBulkSkippedUi(x)).ToList();

        /// <summary>
        /// Role changes map one to one through ToUserRoleChangeUi, and AsAutoMapper502 below has
        /// the same body.
        /// </summary>
        private static List<UserRoleChangeUi> AsAutoMapper501(List<UserRoleChange> source) =>
            source == null
                ? new List<UserRoleChangeUi>()
                : source.Select(x => ToUserRoleChangeUi(x)).ToList();

        private static List<UserRoleChangeUi> AsAutoMapper502(List<UserRoleChange> source) =>
            source == null
                ? new List<UserRoleChangeUi>()
                : source.Select(x => ToUserRoleChangeUi(x)).ToList();
    }
}
