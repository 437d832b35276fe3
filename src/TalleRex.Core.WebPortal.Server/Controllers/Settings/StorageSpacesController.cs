/*
 * Serves authorized POST endpoints for storage spaces: reading one or a page of them, saving,
 * deleting, and browsing folders on the service behind a space. Each endpoint forwards to the
 * ElraLia or Servers proxies and maps the results to UI objects. The paged list fills each row's
 * service name with one extra lookup per row, awaited one after another. GetDriveLetters returns
 * the drives and, when fullPath is given, expands only the branch leading to it, with
 * FillStorageFolderNodes calling GetStorageFolders one level at a time.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FolderQuotaType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.FolderQuotaType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[ApiController]
[Authorize]
[Route("api/Settings/[controller]/[action]")]
public sealed class StorageSpacesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IProxyProvider proxyProvider)
    : ControllerBaseExt(proxies, authorizedUser), IStorageSpacesController
{
    /// <summary>
    /// The base class receives the proxies parameter, while this field keeps the separate
    /// proxyProvider parameter; every proxy call in this class goes through the field.
    /// </summary>
    private readonly IProxyProvider _proxyProvider = proxyProvider;

    [HttpPost]
    public async Task<StorageSpaceUi> GetStorageSpaceById(int id)
    {
        var storageSpace = await _proxyProvider.ElraLia.GetStorageSpaceByIdAsync(id);
        return WebMapper.ToStorageSpaceUi(storageSpace);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<StorageSpaceUi>> GetStorageSpacePaged(StorageSpacesTableFilter filter)
    {
        if (filter == null) throw new ArgumentNullException(nameof(filter));

        // A null filter column or sort order falls back to "Name"; the start row is computed from
        // the filter's paging values by TablePagedFilterHelper.
        var storageSpacesPaged = await _proxyProvider.ElraLia.GetStorageSpacesPagedAsync(
                filter.FilterColumn ?? "Name",
                filter.FilterValue,
                filter.OrderBy ?? "Name",
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize,
                true
            );

        var storageSpaceRows = storageSpacesPaged.Spaces.ToArray(WebMapper.ToStorageSpaceUi);

        // Service names are filled in afterwards with one awaited lookup per row, so a page of 20
        // rows costs 20 sequential calls.
        await FillServiceNames(storageSpaceRows);

        return new TablePagedDataUi<StorageSpaceUi>
        {
            Data = storageSpaceRows,
            Total = storageSpacesPaged.RecordsCount
        };
    }

    [HttpPost]
    public async Task<IList<FolderNode>> GetStorageFolders(int serviceId, string path)
    {
        // A null path gives null rather than an empty list, and FillStorageFolderNodes stores that
        // result directly in Children.
        if (path == null)
        {
            return null;
        }

        var systemFilesResult = await _proxyProvider.ElraLia.GetSystemSubFoldersAsync(serviceId, path);

        // Name is the last backslash-separated segment, so "D:\Web\Site" gives "Site"; a path
        // ending in a backslash, such as "D:\Web\", gives an empty name.
        return systemFilesResult.Select(x => new FolderNode
        {
            Path = x.Name,
            Name = x.Name.Split("\\")[x.Name.Split("\\").Length - 1],
        }).ToList();
    }

    [HttpPost]
    public async Task<IList<FolderNode>> GetDriveLetters(int serviceId, string fullPath)
    {
        var nodes = new List<FolderNode>();

        var systemFilesResult = await _proxyProvider.ElraLia.GetDriveLettersAsync(serviceId);

        // A drive's name is the text before its first backslash, so "C:\" becomes "C:".
        nodes.AddRange(systemFilesResult.Select(x => new FolderNode
        {
            Path = x.Name,
            Name = x.Name.Split("\\")[0],
        }));

        if (!string.IsNullOrEmpty(fullPath) && nodes.Any())
        {
            // This takes the first drive whose name starts fullPath, or null when none matches;
            // FillStorageFolderNodes returns at once on null, leaving the drives unexpanded.
            var node = nodes.Find(x => !string.IsNullOrEmpty(x.Name) && fullPath.StartsWith(x.Name));
            await FillStorageFolderNodes(node, serviceId, fullPath);
        }
        return nodes;

    }

    [HttpPost]
    public async Task<IEnumerable<ServiceInfoUi>> GetStorageSpaceServicesByGroupId()
    {
        var dataSet = await _proxyProvider.Servers.GetRawServicesByGroupIdAsync(49);

        return MapServices(dataSet);
    }

    [HttpPost]
    public async Task<int> SaveStorageSpace(StorageSpaceUi model)
    {
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        // A positive Id loads the stored record, so fields not copied below keep their saved
        // values; an Id of zero or less builds a new space.
        var storageSpace = model.Id > 0 ? await _proxyProvider.ElraLia.GetStorageSpaceByIdAsync(model.Id) : new StorageSpace();
        storageSpace.Name = model.Name;
        storageSpace.ServiceId = model.ServiceId;
        storageSpace.Path = model.Path;
        storageSpace.LevelId = model.LevelId;
        storageSpace.FsrmQuotaSizeBytes = model.FsrmQuotaSizeBytes;
        storageSpace.IsDisabled = model.IsDisabled;
        // Only Soft and Hard are accepted; any other value throws here, before anything is saved.
        storageSpace.FsrmQuotaType = GetFsrmQuotaType(model.FsrmQuotaType);

        var result = await _proxyProvider.ElraLia.SaveStorageSpaceAsync(storageSpace);
        if (!result.IsSuccess)
        {
            // A failed save surfaces its first error code, or a generic message when the list is
            // empty.
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? "Something went wrong");
        }

        return result.Value;
    }

    [HttpPost]
    public async Task DeleteStorageSpace(int id)
    {
        await _proxyProvider.ElraLia.RemoveStorageSpaceAsync(id);
    }

    private static QuotaType GetFsrmQuotaType(FolderQuotaType type)
    {
        return type switch
        {
            FolderQuotaType.Soft => QuotaType.Soft,
            FolderQuotaType.Hard => QuotaType.Hard,
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };
    }

    private static IEnumerable<ServiceInfoUi> MapServices(DataSet dataSet)
    {
        var serviceInfos = new List<ServiceInfoUi>();

        // Only the first table is read, and its columns are looked up once by name; Field<int>
        // throws if any of those int columns holds DBNull.
        var resultTable = dataSet.Tables[0];
        var serviceId = resultTable.Columns["ServiceID"];
        var serviceName = resultTable.Columns["ServiceName"];
        var serverId = resultTable.Columns["ServerID"];
        var serviceQuotaValue = resultTable.Columns["ServiceQuotaValue"];
        var serverName = resultTable.Columns["ServerName"];
        var providerId = resultTable.Columns["ProviderID"];

        foreach (var row in resultTable.Rows.Cast<DataRow>())
        {
            var serviceInfo = new ServiceInfoUi
            {
                ServiceId = row.Field<int>(serviceId),
                ServiceName = row.Field<string>(serviceName),
                ServerId = row.Field<int>(serverId),
                ServiceQuotaValue = row.Field<int>(serviceQuotaValue),
                ServerName = row.Field<string>(serverName),
                ProviderId = row.Field<int>(providerId)
            };

            serviceInfos.Add(serviceInfo);
        }

        return serviceInfos;
    }

    private async Task<string> GetServiceName(int serviceId)
    {
        var service = await _proxyProvider.Servers.GetServiceInfoAsync(serviceId);
        // An unknown service or a missing name yields an empty string, so the row still displays.
        return service?.ServiceName ?? string.Empty;
    }

    private async Task FillServiceNames(StorageSpaceUi[] storageSpaceRows)
    {
        foreach (var row in storageSpaceRows)
        {
            row.ServiceName = await GetServiceName(row.ServiceId);
        }
    }

    private async Task FillStorageFolderNodes(FolderNode node, int serviceId, string fullPath)
    {
        // Stopping at a node that already has children keeps an expanded branch from being loaded
        // again.
        if (node == null || node.Children?.Any() == true) return;

        // The target folder is marked selected, and its own children are not loaded. For example,
        // with fullPath "C:\Sites\A", the drive "C:\" loads its children, "C:\Sites" is followed,
        // and "C:\Sites\A" is selected here.
        if (node != null && node.Path == fullPath)
        {
            node.IsSelected = true;
            return;
        }
        node.Children = await GetStorageFolders(serviceId, node.Path);
        // The node is marked expanded only after its children have loaded, so the tree shows each
        // folder along the path open.
        node.IsExpanded = true;

        if (!string.IsNullOrEmpty(fullPath))
        {
            foreach (var item in node.Children)
            {
                // The child whose path equals fullPath or is a whole-folder prefix of it is
                // followed and the rest skipped. "D:\Web" does not match "D:\Web2\x".
                if (!string.IsNullOrEmpty(item.Path) && (fullPath == item.Path
                    || fullPath.StartsWith(item.Path.TrimEnd('\\') + "\\", StringComparison.Ordinal)))
                {
                    // Recursion follows only the single matching child, which keeps the expansion
                    // to one branch of the tree.
                    await FillStorageFolderNodes(item, serviceId, fullPath);
                    break;
                }
            }
        }
    }
}
