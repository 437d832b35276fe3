/*
 * Exposes storage-space levels, storage spaces and their folders, and storage volume and pool
 * operations as awaitable methods over one esElraLiaController built in the constructor. Every
 * method follows the same path: its arguments go into a Task.Run lambda, the lambda calls the
 * matching controller method on a thread-pool thread, and the result comes back through the await.
 * The two group-array arguments are turned into lists before the call, and three sequence results
 * are turned into arrays after it. The wrapper keeps no state of its own beyond the controller and
 * imposes no call order.
 */
using System.Linq;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Wraps the controller esElraLia and exposes each of its synchronous operations as
    /// an awaitable method that runs the call on a thread-pool task via Task.Run. Exceptions thrown
    /// by the controller surface when the returned task is awaited, not at call time.
    /// </summary>
    public class esElraLia
    {

        /// <summary>
        /// Assigned once in the constructor and never replaced, so every call on this wrapper
        /// reaches the same controller instance; the wrapper adds no locking, so calls started
        /// without awaiting the previous one run against it concurrently on separate pool threads.
        /// </summary>
        private readonly TalleRex.EnterpriseServer.Controllers.esElraLiaController _base;

        public esElraLia(
            IStorageSpaceDirectController storageSpaceDirectController,
            IElraLiaController storageSpacesController,
            SecurityContext securityContext)
        {
            // The three dependencies go straight into the controller and are not kept here. The
            // controller is created eagerly, so an exception from its constructor is thrown by
            // this constructor rather than by a later call.
            _base = new TalleRex.EnterpriseServer.Controllers.esElraLiaController(
                storageSpaceDirectController, storageSpacesController, securityContext);
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceLevelPaged> GetStorageSpaceLevelsPagedAsync(System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Filter, sort and paging values pass through unchanged. For example, startRow 20
                // and maximumRows 10 are neither checked nor adjusted here, so their meaning is
                // whatever the controller applies.
                return _base.GetStorageSpaceLevelsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceLevel> GetStorageSpaceLevelByIdAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceLevelById(id);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> CheckIsStorageSpacePathInUseAsync(System.Int32 serverId, System.String path, System.Int32 currentServiceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Returns the controller's boolean as is; all three values, including
                // currentServiceId, are forwarded without change.
                return _base.CheckIsStorageSpacePathInUse(serverId, path, currentServiceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> SaveStorageSpaceLevelAsync(TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceLevel level, TalleRex.EnterpriseServer.Base.Servers.ResourceGroupInfo[] groups)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // ToList runs inside the lambda, so a null groups array makes it throw
                // ArgumentNullException on the pool thread. An empty array is passed on as an
                // empty list.
                return _base.SaveStorageSpaceLevel(level, groups.ToList());
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceFolder[]> GetStorageSpaceFoldersByStorageSpaceIdAsync(System.Int32 id)
        {
            // ToArray runs after the await, on the continuation rather than the pool thread, and
            // copies the controller's sequence into an array. A null result from the controller
            // fails at this step instead of reaching the caller as null.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceFoldersByStorageSpaceId(id);
            })).ToArray();
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Servers.ResourceGroupInfo[]> GetLevelResourceGroupsAsync(System.Int32 id)
        {
            // Same materialisation as the folder lookup: the controller's groups are copied into
            // an array once the task completes.
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetLevelResourceGroups(id);
            })).ToArray();
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SaveLevelResourceGroupsAsync(System.Int32 levelId, TalleRex.EnterpriseServer.Base.Servers.ResourceGroupInfo[] newGroups)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // newGroups is converted to a list inside the task, as in
                // SaveStorageSpaceLevelAsync. A null array throws there, and an empty array
                // becomes an empty list.
                return _base.SaveLevelResourceGroups(levelId, newGroups.ToList());
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RemoveStorageSpaceLevelAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The ResultObject is returned exactly as the controller built it. No success
                // check happens here, so the caller has to read any failure it reports from that
                // object.
                return _base.RemoveStorageSpaceLevel(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpacesPaged> GetStorageSpacesPagedAsync(System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows, System.Boolean loadUsage)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // loadUsage is forwarded as given alongside the same filter, sort and paging
                // values as the level listing; nothing in the wrapper changes for either value of
                // the flag.
                return _base.GetStorageSpacesPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, loadUsage);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceUssage> GetStorageSpaceUssageAsync(System.Int32 storageSpaceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceUssage(storageSpaceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpace[]> GetStorageSpacesByLevelIdAsync(System.Int32 levelId)
        {
            return (await System.Threading.Tasks.Task.Run(() =>
            {
                // The controller's spaces are copied into an array after the await, as in the
                // other two sequence lookups.
                return _base.GetStorageSpacesByLevelId(levelId);
            })).ToArray();
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpace> GetStorageSpaceByIdAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceById(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> SaveStorageSpaceAsync(TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpace space)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The IntResult from the controller is passed back untouched, with no inspection
                // of its contents.
                return _base.SaveStorageSpace(space);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RemoveStorageSpaceAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.RemoveStorageSpace(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.OS.SystemFile[]> GetDriveLettersAsync(System.Int32 serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The controller's array is returned as the same object, with no copy, unlike the
                // three sequence lookups that call ToArray.
                return _base.GetDriveLetters(serviceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.OS.SystemFile[]> GetSystemSubFoldersAsync(System.Int32 serviceId, System.String path)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // path goes to the controller as the given string; it is not trimmed or normalised
                // here.
                return _base.GetSystemSubFolders(serviceId, path);
            });
        }

        public async System.Threading.Tasks.Task SetStorageSpaceFolderAbeStatusAsync(System.Int32 storageSpaceFolderId, System.Boolean enabled)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // With no result value, the returned task only signals that the controller call
                // finished or threw. Awaiting it is the only way to learn of a failure.
                _base.SetStorageSpaceFolderAbeStatus(storageSpaceFolderId, enabled);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> GetStorageSpaceFolderAbeStatusAsync(System.Int32 storageSpaceFolderId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceFolderAbeStatus(storageSpaceFolderId);
            });
        }

        public async System.Threading.Tasks.Task SetStorageSpaceFolderEncryptDataAccessStatusAsync(System.Int32 storageSpaceFolderId, System.Boolean enabled)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // Same completion-only contract as the other folder status setter: nothing is
                // returned, and a fault is visible only through the task.
                _base.SetStorageSpaceFolderEncryptDataAccessStatus(storageSpaceFolderId, enabled);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> GetStorageSpaceFolderEncryptDataAccessStatusAsync(System.Int32 storageSpaceFolderId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceFolderEncryptDataAccessStatus(storageSpaceFolderId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpaceFolder> GetStorageSpaceFolderByIdAsync(System.Int32 folderId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceFolderById(folderId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateStorageSpaceNotificationsAsync(System.Int32 storageSpaceFolderId, System.String administratorEmail, System.Int32? limitPercent, System.Int32 storageSpaceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // limitPercent stays nullable through the wrapper, so a null value reaches the
                // controller unchanged rather than being replaced by zero.
                return _base.UpdateStorageSpaceNotifications(storageSpaceFolderId, administratorEmail, limitPercent, storageSpaceId);
            });
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TalleRex.Providers.Base.HostedSolution.ElraLia.StorageSpace>> GetAvailableStorageSpacesAsync(System.String groupName, System.Int32? destinationServiceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The sequence comes back without ToArray. If the controller returns a lazily
                // evaluated query, its work runs when the caller enumerates it, outside this
                // thread-pool task. A null destinationServiceId is forwarded as null.
                return _base.GetAvailableStorageSpaces(groupName, destinationServiceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetStorageVolumesSupportedServicesAsync()
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Takes no arguments and still runs on the thread pool; the controller's array is
                // returned without copying.
                return _base.GetStorageVolumesSupportedServices();
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.S2D.StoragePool> GetSuitableStoragePoolAsync(System.Int32 serviceId, System.String remoteServer)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // This and the pool and connection checks that follow each forward serviceId and a
                // remoteServer name unchanged, and return the boolean or pool object exactly as
                // the controller produces it.
                return _base.GetSuitableStoragePool(serviceId, remoteServer);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> TestRemoteConnectionAsync(System.Int32 serviceId, System.String remoteServer)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.TestRemoteConnection(serviceId, remoteServer);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> TestPoolNameAsync(System.Int32 serviceId, System.String remoteServer, System.String poolName)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.TestPoolName(serviceId, remoteServer, poolName);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> IsFileServerAsync(System.Int32 serviceId, System.String remoteServer, System.String fileServer)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.IsFileServer(serviceId, remoteServer, fileServer);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.S2D.StoragePool> GetStoragePoolAsync(System.Int32 serviceId, System.String remoteServer, System.String poolName)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStoragePool(serviceId, remoteServer, poolName);
            });
        }

        public async System.Threading.Tasks.Task<System.Boolean> IsParityResiliencySupportedAsync(System.Int32 serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.IsParityResiliencySupported(serviceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.StorageSpaces.StorageVolumesPaged> GetStorageVolumesPagedAsync(System.String filterColumn, System.String filterValue, System.String sortColumn, System.Int32 startRow, System.Int32 maximumRows, System.Boolean loadUsage)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Volume paging mirrors the storage-space listing: the same five filter and paging
                // values plus loadUsage go through untouched.
                return _base.GetStorageVolumesPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, loadUsage);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.StorageSpaces.StorageVolume> GetStorageVolumeByIdAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageVolumeById(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.HostedSolution.ElraLia.S2D.Volume[]> GetStorageVolumeForImportAsync(System.Int32 serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The controller's Volume array is returned as is, without copying.
                return _base.GetStorageVolumeForImport(serviceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.StringResultObject> ImportStorageVolumesAsync(System.Int32 serviceId, System.String[] volumeNames)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // volumeNames is handed over as the same array, not converted to a list as the
                // group arguments are. A null or empty array is not intercepted here.
                return _base.ImportStorageVolumes(serviceId, volumeNames);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> CreateStorageVolumeAsync(TalleRex.EnterpriseServer.Base.StorageSpaces.StorageVolume volume)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.CreateStorageVolume(volume);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> RenameStorageVolumeAsync(System.Int32 id, System.String newName)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The IntResult from the rename comes back as the controller returns it; newName
                // is not checked here.
                return _base.RenameStorageVolume(id, newName);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> ResizeStorageVolumeAsync(System.Int32 id, System.Int64 newSizePerformance, System.Int64 newSizeCapacity)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Both sizes are carried as 64-bit values, so values beyond the Int32 range reach
                // the controller without truncation.
                return _base.ResizeStorageVolume(id, newSizePerformance, newSizeCapacity);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> RemoveStorageVolumeAsync(System.Int32 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The removal result is returned unchanged, so the caller has to inspect the
                // IntResult for any failure it reports.
                return _base.RemoveStorageVolume(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.StorageSpaces.StorageSpaceDirectInfo> GetStorageSpaceDirectInfoAsync(System.Int32 serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetStorageSpaceDirectInfo(serviceId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.StorageSpaces.StorageTiersInfo> GetStorageTiersInfoAsync(System.Int32 serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Like the other service-scoped reads, serviceId goes through as given and the
                // controller's info object is returned without copying.
                return _base.GetStorageTiersInfo(serviceId);
            });
        }

    }
}
