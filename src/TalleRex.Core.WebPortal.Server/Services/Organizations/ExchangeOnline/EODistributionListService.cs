/*
 * Turns a UI table filter into one paged distribution-group query on the proxy provider and wraps
 * the rows with the total count for the table.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

public class EODistributionListService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    
    public EODistributionListService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// The page number is converted into a row offset, so PageIndex 2 with PageSize 25 starts at
    /// row 50. OrderBy is upper-cased when present, and a null OrderBy is passed on as null.
    /// </summary>
    public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineDistributionListPaged(EODListTablePagedFilter filter)
    {
        var result = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(
            filter.OrgItemId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy?.ToUpper(),
            filter.PageIndex * filter.PageSize,
            filter.PageSize);

        // Total comes from the provider's TotalCount rather than from the rows on this page, so
        // the table can show how many pages there are.
        var info = new TablePagedDataUi<EODistributionGroupRow>
        {
            Total = result.TotalCount,
            Data = result.Items.ToArray().ToArray(WebMapper.ToEODistributionGroupRow)
        };

        return info;
    }
}
