/*
 * Manages Chocolatey sources and the packages found in them through RDS calls on the injected
 * IProxyProvider. Listing, lookup, creation, update and deletion of sources map between
 * ChocoSourceUi and the provider's source type with WebMapper. Package listing is paged by the
 * provider, and bulk status changes go through the same RDS proxy. Creation turns negative result
 * codes into exceptions. Several actions reject null, zero or empty input before any remote call.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class ChocoSourceController : ControllerBaseExt, IChocoSourceController
    {
        /// <summary>
        /// This holds the second IProxyProvider from the constructor, and every action here uses it
        /// rather than the base class's Proxies.
        /// </summary>
        private readonly IProxyProvider _proxyProvider;

        public ChocoSourceController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IProxyProvider proxyProvider) : base(proxies, authorizedUser)
        {
            _proxyProvider = proxyProvider;
        }

        public async Task<TablePagedDataUi<ChocoSourceUi>> GetChocoSourcePaged(ChocoSourceTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Every source is fetched and mapped. The filter is only checked for null and its
            // paging fields are not applied, so Total equals the number of rows returned.
            var sources = await _proxyProvider.RDS.GetChocoSourcesAsync();
            var table = WebMapper.ToArray(sources, WebMapper.ToChocoSourceUi);

            var result = new TablePagedDataUi<ChocoSourceUi>
            {
                Data = table,
                Total = sources.Length
            };

            return result;
        }

        public async Task<TablePagedDataUi<ChocoPackageUi>> GetChocoPackagesPaged(ChocoPackagesTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Paging is sent as a start row computed by TablePagedFilterHelper.StartRow plus the
            // page size. A null Status stays null, and any other value is converted with MapEnum.
            // Total comes from the provider's Count rather than from the length of Items.
            var packages = await _proxyProvider.RDS.GetChocoPackagesPagedAsync(filter.Id, filter.FilterColumn,
                filter.FilterValue, filter.OrderBy, TablePagedFilterHelper.StartRow(filter), filter.PageSize,
                filter.Status == null
                    ? null
                    : (ChocoPackageStatus?)WebMapper.MapEnum<ChocoPackageStatus>(filter.Status));

            var table = new TablePagedDataUi<ChocoPackageUi>
            {
                Total = packages.Count,
                Data = WebMapper.ToArray(packages.Items, WebMapper.ToChocoPackageUi)
            };

            return table;
        }

        public async Task<ChocoSourceUi> GetChocoSourceById(int id)
        {
            var source = await _proxyProvider.RDS.GetChocoSourceAsync(id);
            return WebMapper.ToChocoSourceUi(source);
        }

        public async Task<int> CreateChocoSource(ChocoSourceUi chocoSource)
        {
            var result =
                await _proxyProvider.RDS.AddChocoSourceAsync(
                    WebMapper.ToChocoSource(chocoSource));
            // Results of zero or more are returned as they are. A negative result becomes an
            // exception: each of the two listed codes gets its own message, and any other negative
            // value, e.g. -1, gives "Something went wrong."
            if (result < 0)
            {
                throw result switch
                {
                    -3901 => new Exception("Choco source is not valid."),
                    -3900 => new Exception("Choco source already exist."),
                    _ => new Exception("Something went wrong."),
                };
            }

            return result;
        }

        public async Task UpdateChocoSource(ChocoSourceUi chocoSource)
        {
            // A null source is ignored without an error, unlike the list actions, which throw on a
            // null filter.
            if (chocoSource == null)
            {
                return;
            }
            await _proxyProvider.RDS.UpdateChocoSourceAsync(WebMapper.ToChocoSource(chocoSource));
        }

        public async Task DeleteChocoSource(int chocoId)
        {
            // An id of 0 is rejected before the provider is called, while negative ids pass
            // through.
            if (chocoId == 0)
            {
                throw new ArgumentNullException(nameof(chocoId));
            }
            await _proxyProvider.RDS.RemoveChocoSourceAsync(chocoId);
        }

        public async Task UpdateChocoPackages(int[] packageIds, ChocoPackageStatusUi status)
        {
            // An empty array is rejected before the provider is called. The UI status is converted
            // with ToChocoPackageStatus rather than MapEnum.
            if (packageIds.Length == 0)
            {
                throw new ArgumentException("Package identifiers cannot be empty", nameof(packageIds));
            }

            await _proxyProvider.RDS.UpdateChocoPackagesAsync(packageIds, WebMapper.ToChocoPackageStatus(status));
        }
    }
}
