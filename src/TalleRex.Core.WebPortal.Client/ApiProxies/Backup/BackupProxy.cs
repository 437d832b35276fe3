/*
 * Client-side implementation of IBackupController that turns each backup, restore and import call
 * into a POST on a Backup/Backup route. The four identifiers userId, packageId, serviceId and
 * serverId travel together in one anonymous object, with any model nested beside them, while the
 * import calls key only on packageId. GetImportableItems returns item names as a string array and
 * ImportItems takes a list of strings, but the code itself enforces no order between them. Each
 * call also has an overload that passes a nullable cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Controllers.Backup;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Backup;

public class BackupProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IBackupController>(httpClientFactory, navigationManager), IBackupController
{
    /// <summary>
    /// Body property names come from the parameter names, so renaming any of the four ids changes
    /// the JSON the server gets.
    /// </summary>
    public async Task<BackupSummaryEntryUi> GetBackupContentSummary(int userId, int packageId, int serviceId,
        int serverId)
    {
        return (await Post<BackupSummaryEntryUi>($"Backup/Backup/GetBackupContentSummary",
            new { userId, packageId, serviceId, serverId }));
    }
    
    public async Task<BackupSummaryEntryUi> GetBackupContentSummary(int userId, int packageId, int serviceId,
        int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<BackupSummaryEntryUi>($"Backup/Backup/GetBackupContentSummary",
            new { userId, packageId, serviceId, serverId }, cancellationToken, timeout));
    }

    /// <summary>
    /// The model is nested under a model property beside the four ids, not sent as the body itself.
    /// </summary>
    public async Task Backup(int userId, int packageId, int serviceId, int serverId, BackupEntryUi model)
    {
        await Post($"Backup/Backup/Backup",
            new { userId, packageId, serviceId, serverId, model });
    }
    
    public async Task Backup(int userId, int packageId, int serviceId, int serverId, BackupEntryUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Backup/Backup/Backup",
            new { userId, packageId, serviceId, serverId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body shape as Backup, but the nested model is a BackupLocationsEntryUi.
    /// </summary>
    public async Task Restore(int userId, int packageId, int serviceId, int serverId, BackupLocationsEntryUi model)
    {
        await Post($"Backup/Backup/Restore", new { userId, packageId, serviceId, serverId, model });
    }
    
    public async Task Restore(int userId, int packageId, int serviceId, int serverId, BackupLocationsEntryUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Backup/Backup/Restore", new { userId, packageId, serviceId, serverId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// packageId alone is the body, sent as a bare number and not wrapped in an object, unlike
    /// GetImportableItems below.
    /// </summary>
    public async Task<ImportableItemTypeNode> GetImportableItemTypes(int packageId)
    {
        return await Post<ImportableItemTypeNode>($"Backup/Backup/GetImportableItemTypes", packageId);
    }
    
    public async Task<ImportableItemTypeNode> GetImportableItemTypes(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ImportableItemTypeNode>($"Backup/Backup/GetImportableItemTypes", packageId, cancellationToken, timeout);
    }

    public async Task<string[]> GetImportableItems(int packageId, int itemTypeId)
    {
        return await Post<string[]>($"Backup/Backup/GetImportableItems", new { packageId, itemTypeId });
    }
    
    public async Task<string[]> GetImportableItems(int packageId, int itemTypeId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string[]>($"Backup/Backup/GetImportableItems", new { packageId, itemTypeId }, cancellationToken, timeout);
    }

    /// <summary>
    /// selectedItems is posted as given; an empty list is sent like any other, and the proxy does
    /// not check it.
    /// </summary>
    public async Task ImportItems(int packageId, List<string> selectedItems)
    {
        await Post($"Backup/Backup/ImportItems", new { packageId, selectedItems });
    }
    
    public async Task ImportItems(int packageId, List<string> selectedItems, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Backup/Backup/ImportItems", new { packageId, selectedItems }, cancellationToken, timeout);
    }
}
