/*
 * Serves paged, filtered and sorted retention policies and retention policy tags of an Exchange
 * Online organization to the web portal. Both list methods convert the page index and page size
 * into a start row offset and upper-case the sort expression with the invariant culture. They
 * return only the mapped Items of the paged backend result.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

public class RetentionPolicyService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public RetentionPolicyService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<List<ExchangeOnlineRetentionPolicyUi>> GetRetentionPolicies(RetentionPolicyTablePagedFilter filter)
    {
        // A null filter fails here. OrgItemId must also have a value, or reading .Value throws
        // InvalidOperationException.
        if (filter == null) throw new ArgumentNullException(nameof(filter));

        // The start row is PageIndex * PageSize, so page 0 starts at row 0. For example, PageIndex
        // 2 with PageSize 25 starts at row 50. A null OrderBy stays null.
        var retentionPolicies = await _proxyProvider.ExchangeOnline.GetRetentionPoliciesAsync(filter.OrgItemId!.Value, filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture),
            filter.PageIndex * filter.PageSize, filter.PageSize);

        return retentionPolicies.Items.ToList(WebMapper.ToExchangeOnlineRetentionPolicyUi);
    }

    public async Task<ExchangeOnlineRetentionPolicyUi> GetRetentionPolicy(int itemId, string id)
    {
        var retentionPolicy = await _proxyProvider.ExchangeOnline.GetRetentionPolicyAsync(itemId, id);
        return retentionPolicy.ToExchangeOnlineRetentionPolicyUi();
    }

    /// <summary>
    /// Uses the same filter, sorting and offset scheme as GetRetentionPolicies.
    /// </summary>
    public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter)
    {
        if (filter == null) throw new ArgumentNullException(nameof(filter));

        var retentionPolicyTags = await _proxyProvider.ExchangeOnline.GetRetentionPolicyTagsAsync(filter.OrgItemId!.Value, filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture),
            filter.PageIndex * filter.PageSize, filter.PageSize);

        return retentionPolicyTags.Items.ToList(WebMapper.ToExchangeOnlineRetentionPolicyTagUi);
    }
}
