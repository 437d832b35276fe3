/*
 * Exposes authorized POST endpoints, routed as api/Backup/Backup/{action}, that relay backup,
 * restore and import work to the backup and import proxies taken from the base controller. The
 * summary and item-type calls reshape proxy results into UI models. The backup, restore and import
 * calls pass the caller's ids and location choices straight through, then hand the proxy result to
 * ApiExceptionHelper.ThrowApiExceptionIfError. No action here reads the signed-in user; every id
 * comes from the request.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Backup;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Providers.Base.Common;
using System.Globalization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Backup
{
    [Route("api/Backup/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class BackupController : ControllerBaseExt, IBackupController
    {
        public BackupController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<BackupSummaryEntryUi> GetBackupContentSummary(int userId, int packageId, int serviceId, int serverId)
        {
            var result = await Proxies.Backup.GetBackupContentSummaryAsync(userId, packageId, serviceId, serverId);

            var model = new BackupSummaryEntryUi();

            // A null result, or a null or empty KeyValueArray, returns the model with no items
            // added.
            if (result != null && result.KeyValueArray != null && result.KeyValueArray.Any())
            {
                // Each entry is read by position: index 0 is the item name and index 1 is a
                // comma-joined list split for the item constructor, so ["Sites", "a,b"] yields
                // Name "Sites" built from "a" and "b".
                model.Items.AddRange(result.KeyValueArray.Select(x => new BackupSummaryItemEntryUi(x[1].Split(","))
                {
                    Name = x[0]
                }));

            }

            return model;
        }

        [HttpPost]
        public async Task Backup(int userId, int packageId, int serviceId, int serverId, BackupEntryUi model)
        {
            // When the body or its location settings are missing, the method returns without
            // calling the proxy and without raising an error.
            if (model != null && model.BackupLocationsModel != null)
            {
                var result = await Proxies.Backup.BackupAsync(true, string.Empty, userId, packageId, serviceId, serverId,
                    model.BackupFileName, model.BackupLocationsModel.SelectedSpaceId,
                    model.BackupLocationsModel.SelectedSpacePath, model.BackupLocationsModel.ServerBackupPath,
                    model.DeleteBackup);

                ApiExceptionHelper.ThrowApiExceptionIfError(result);
            }

        }

        [HttpPost]
        public async Task Restore(int userId, int packageId, int serviceId, int serverId, BackupLocationsEntryUi model)
        {
            var result = await Proxies.Backup.RestoreAsync(true, string.Empty, userId, packageId, serviceId, serverId,
                model.SelectedSpaceId, model.SelectedSpacePath, model.ServerBackupPath);

            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        [HttpPost]
        public async Task<ImportableItemTypeNode> GetImportableItemTypes(int packageId)
        {
            // The tree has one expanded node flagged as root. Its children are one folder per
            // provider item type, with a host header folder appended last.
            var rootNode = new ImportableItemTypeNode()
            {
                Text = "Root",
                IsExpanded = true,
                IsRootNode = true,
                IsFolder = true
            };

            var serviceProviderItemTypes = await Proxies.Import.GetImportableItemTypesAsync(packageId);
            rootNode.ChildItems.AddRange(serviceProviderItemTypes.Select(x => new ImportableItemTypeNode()
            {
                ItemTypeId = x.ItemTypeId.ToString(CultureInfo.InvariantCulture),
                Text = x.DisplayName,
                IsFolder = true
            }));

            rootNode.ChildItems.Add(new ImportableItemTypeNode()
            {
                Text = "HostHeader",
                IsHostHeaderNode = true,
                IsFolder = true,
                ItemTypeId = "+100"
            });

            return rootNode;
        }

        [HttpPost]
        public async Task<string[]> GetImportableItems(int packageId, int itemTypeId)
        {
            return await Proxies.Import.GetImportableItemsAsync(packageId, itemTypeId);
        }

        [HttpPost]
        public async Task ImportItems(int packageId, List<string> selectedItems)
        {
            // The list is turned into an array because the proxy takes string[].
            var result = await Proxies.Import.ImportItemsAsync(true, string.Empty, packageId, selectedItems.ToArray());
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }
    }
}
