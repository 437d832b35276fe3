/*
 * Lists enterprise cloud folders as one page of table rows plus a total count, either for one
 * organization or merged across every organization the effective user can reach. The public entry
 * point picks the path from the item id. The merged path fetches each organization's full folder
 * list in parallel, then sorts and pages in memory. The single-organization path lets the server
 * sort and page, except for size sorting, which is done locally on the full list. Both paths parse
 * the sort column the same way and share the size sorter.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public class EnterpriseStorageFoldersService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly AuthorizedUserProvider _authorizedUser;

    public EnterpriseStorageFoldersService(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
    }

    /// <summary>
    /// An itemId of 0 selects the merged view of all reachable organizations; any other value is
    /// passed on as the organization id.
    /// </summary>
    public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseCloudFoldersPaged(int itemId, string? filterValue, int maximumRows,
        int startRowIndex, string? sortColumn)
    {
        TablePagedDataUi<SharedFolderRow> cloudFolders;

        if (itemId == 0) // 'All' option 
            cloudFolders = await GetAllHostedCloudFoldersPaged(startRowIndex, maximumRows, filterValue, sortColumn);
        else
            cloudFolders = await GetCloudFoldersForSelectedOrganizationPaged(itemId,
                startRowIndex, maximumRows, filterValue, sortColumn);

        return cloudFolders;
    }

    private async Task<TablePagedDataUi<SharedFolderRow>> GetAllHostedCloudFoldersPaged(int startRowIndex, int maximumRows, string? filterValue,
        string? sortColumn)
    {
        var serverUser = await _authorizedUser.GetEffectiveUser();

        var sharedFolders = new List<SharedFolderRow>();

        // Organizations are looked up through the users the effective user can access, or by the
        // effective user's own id when that user list is empty.
        var accessibleUsers = await _proxyProvider.Users.GetUsersAsync(serverUser.Id, false, false);

        TalleRex.Providers.Base.HostedSolution.Organization[]? accessibleOrganizations;

        if (accessibleUsers.Any())
            accessibleOrganizations = await _proxyProvider.Organizations.GetCloudFoldersOrganizationsByUsersAsync(accessibleUsers);
        else
            accessibleOrganizations = await _proxyProvider.Organizations.GetCloudFoldersOrganizationsByUserIdAsync(serverUser.Id);

        // With no organizations there is nothing to fetch, so an empty page is returned.
        if (!accessibleOrganizations.Any())
            return new TablePagedDataUi<SharedFolderRow>();

        // One slot per organization, indexed like accessibleOrganizations.
        var organizationFolders = new SharedFolderRow[accessibleOrganizations.Length][];

        await Parallel.ForEachAsync(Enumerable.Range(0, accessibleOrganizations.Length), async (index, ct) =>
        {
            // A skipped body leaves its slot null, which the merge below filters out.
            if (ct.IsCancellationRequested)
                return;

            var organization = accessibleOrganizations[index];

            // A null filter becomes an empty string, and no server sort is asked for. All rows are
            // requested from index 0 to int.MaxValue because sorting and paging happen only after
            // the merge.
            var folders = await _proxyProvider.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(
                organization.Id, true, true, 0, filterValue ?? "", "", 0, int.MaxValue, false);

            // Each parallel body writes only its own slot, so the merged order follows the
            // organization order.
            organizationFolders[index] = folders.PageItems.ToArray(WebMapper.ToSharedFolderRow);
        });

        sharedFolders = organizationFolders.Where(f => f != null).SelectMany(f => f).ToList();

        if (sortColumn != null)
        {
            // Split() with no separator splits on whitespace, so "Size DESC" gives ["Size",
            // "DESC"] and sorts by UsedSpaceInPer descending, while a bare "Size" has no second
            // token and sorts ascending.
            var sortingArguments = sortColumn.Split();

            if (sortingArguments[0].Contains("Size"))
                sharedFolders = SortFoldersBySize(sharedFolders, sortingArguments.Length > 1 ? sortingArguments[1] : null)
                    .ToList();
            else // any other column sorts by name, as the server does for a single organization
                sharedFolders = (sortColumn.Contains("DESC", StringComparison.OrdinalIgnoreCase)
                    ? sharedFolders.OrderByDescending(sf => sf.Name) : sharedFolders.OrderBy(sf => sf.Name)).ToList();
        }

        // Paging is applied after the merge and any sort, so startRowIndex counts across all
        // organizations, and the total is that of all of them.
        return new TablePagedDataUi<SharedFolderRow> { Total = sharedFolders.Count, Data = sharedFolders.Skip(startRowIndex).Take(maximumRows).ToArray() };
    }

    private async Task<TablePagedDataUi<SharedFolderRow>> GetCloudFoldersForSelectedOrganizationPaged(int itemId, int startRowIndex, int maximumRows,
        string? filterValue, string? sortColumn)
    {
        SystemFilesPaged folders;

        // The server is not asked to sort by size. For a size sort the whole unsorted list is
        // fetched so it can be sorted and paged here; other sorts are sorted and paged by the
        // server.
        if (sortColumn != null && sortColumn.Contains("Size"))
        {
            folders = await _proxyProvider.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(
                itemId, true, true, 0, filterValue, null, 0, int.MaxValue, false);
        }
        else
        {
            folders = await _proxyProvider.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(
                itemId, true, true, 0, filterValue, sortColumn, startRowIndex, maximumRows, false);
        }

        var cloudFolders = folders.PageItems.ToArray(WebMapper.ToSharedFolderRow);

        if (sortColumn != null)
        {
            var sortingArguments = sortColumn.Split();

            // Because every row was fetched for this case, the local array length is the true
            // total, and the page is cut after sorting.
            if (sortingArguments[0].Contains("Size"))
                return new TablePagedDataUi<SharedFolderRow> { Total = cloudFolders.Length, Data = SortFoldersBySize(cloudFolders, sortingArguments.Length > 1 ? sortingArguments[1] : null)
                   .Skip(startRowIndex).Take(maximumRows).ToArray() };
        }

        // This row set was already sorted and paged by the server, which counts all the rows.
        return new TablePagedDataUi<SharedFolderRow> { Total = folders.RecordsCount, Data = cloudFolders };
    }

    /// <summary>
    /// A null direction sorts ascending; the direction text is upper-cased before matching, so
    /// "asc" and "Desc" both work. Matching results are returned as a materialized list.
    /// </summary>
    private static IEnumerable<SharedFolderRow> SortFoldersBySize(IEnumerable<SharedFolderRow> sharedFolders, string? filterSortWay)
    {
        if (filterSortWay == null || filterSortWay.ToUpper().Contains("ASC"))
            return sharedFolders.OrderBy(sf => sf.UsedSpaceInPer).ToList();
        if (filterSortWay.ToUpper().Contains("DESC"))
            return sharedFolders.OrderByDescending(sf => sf.UsedSpaceInPer).ToList();

        return [];
    }
}
