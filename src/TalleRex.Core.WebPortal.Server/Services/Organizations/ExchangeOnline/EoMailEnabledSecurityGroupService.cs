/*
 * Wraps the proxy provider's call for a page of mail-enabled security groups and returns one page
 * of table rows together with the total number of matching groups.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline
{
    public class EoMailEnabledSecurityGroupService : IScopedService
    {
        private IProxyProvider _proxyProvider;

        public EoMailEnabledSecurityGroupService(IProxyProvider proxyProvider)
        {
            _proxyProvider = proxyProvider;
        }

        /// <summary>
        /// Get paginated Exchange Online Mail Enabled Security Group 
        /// </summary>
        /// <param name="filter">User-defined filter to build query from</param>
        /// <returns></returns>
        public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineMailEnabledSecurityGroupPaged(EODListTablePagedFilter filter)
        {
            // The page index becomes a row offset, so page 2 with a page size of 25 asks for 25
            // groups starting after the first 50; the sort key is upper-cased, and a null OrderBy
            // stays null.
            var result = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailEnabledSecurityGroupsAsync(
                filter.OrgItemId, 
                filter.FilterColumn, 
                filter.FilterValue, 
                filter.OrderBy?.ToUpper(), 
                filter.PageIndex * filter.PageSize, 
                filter.PageSize);

            // Total is the count reported by the provider, not the number of rows on this page.
            return new TablePagedDataUi<EODistributionGroupRow>
            {
                Total = result.TotalCount,
                Data = result.Items.ToArray().ToArray(WebMapper.ToEODistributionGroupRow),
            };
        }
    }
}
