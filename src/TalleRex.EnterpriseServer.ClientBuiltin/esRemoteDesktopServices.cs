/*
 * Exposes remote desktop operations as an asynchronous API. Each public method hands its arguments
 * to one matching member of a single controller and returns that member's result. Most methods run
 * the blocking controller call on a thread-pool thread through Task.Run and await it, which frees
 * the caller's thread but still occupies a pool thread. Three methods instead await a controller
 * member directly. Some methods copy sequence results into arrays with ToArray, and some copy
 * array arguments into lists with ToList before the call. Nothing here validates, catches or
 * reshapes errors, so a controller exception surfaces when the returned task is awaited.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using TalleRex.Providers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Base.RDS.Chocolatey;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    //used by Client Builtin
    public class esRemoteDesktopServices
    {
        /// <summary>
        /// The one controller every method delegates to. It is set in the constructor and never
        /// replaced, so it lives as long as this wrapper. It is shared by all calls, including
        /// calls that overlap on different pool threads.
        /// </summary>
        private readonly esRemoteDesktopServicesController _base;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="remoteDesktopServicesController">RemoteDesktopServicesController</param>
        /// <param name="exchangeServerController">ExchangeServerController</param>
        /// <param name="rdsResourceOwnershipValidator">IRdsResourceOwnershipValidator</param>
        public esRemoteDesktopServices
        (IRemoteDesktopServicesController remoteDesktopServicesController,
            IExchangeServerController exchangeServerController,
            IRdsResourceOwnershipValidator rdsResourceOwnershipValidator)
            : base()
        {
            // The wrapper builds its own controller from the three injected dependencies, passed
            // in the same order, instead of receiving a ready-made one. Each instance of this
            // class therefore holds a separate controller, while the dependencies are whatever the
            // caller supplied and may be shared.
            _base = new esRemoteDesktopServicesController(remoteDesktopServicesController, exchangeServerController, rdsResourceOwnershipValidator);
        }

        /// <summary>
        /// Task.Run moves the blocking lookup onto a pool thread and the await hands back the
        /// controller's collection object unchanged. If the controller throws, await rethrows that
        /// same exception rather than an AggregateException, so callers can catch the specific
        /// type.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsCollection> GetRdsCollectionAsync(int collectionId)
        {
            return await Task.Run(() =>
            {
                // Runs on the pool thread, not the caller's thread, so any thread-bound context
                // the caller relies on is not present during this call.
                return _base.GetRdsCollection(collectionId);
            });
        }

        /// <summary>
        /// Same pattern as the collection lookup: the settings object is returned as the controller
        /// produced it, with no caching. Two calls with the same collectionId therefore each reach
        /// the controller.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionSettings> GetRdsCollectionSettingsAsync(int collectionId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCollectionSettings(collectionId);
            });
        }

        /// <summary>
        /// ToArray runs after the await, on the continuation, and always builds a new array from
        /// the controller's sequence, even if that sequence is already an array. A null result
        /// makes the ToArray call throw instead of returning null. An empty sequence yields an
        /// empty array.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsCollection[]> GetOrganizationRdsCollectionsAsync(int itemId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetOrganizationRdsCollections(itemId);
            })).ToArray();
        }

        /// <summary>
        /// The integer comes straight from the controller. This wrapper neither interprets nor
        /// checks it, so any meaning, including what a zero or negative value signals, is defined
        /// by the controller alone.
        /// </summary>
        public async Task<int> AddRdsCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.AddRdsCollection(itemId, collection);
            });
        }

        /// <summary>
        /// Shaped exactly like AddRdsCollectionAsync but routed to a different controller member.
        /// Callers choose between the two by which one they call; the wrapper adds no branching.
        /// </summary>
        public async Task<int> SetCreateRdsCollectionTaskAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.SetCreateRdsCollectionTask(itemId, collection);
            });
        }

        /// <summary>
        /// Outcomes reported inside the returned ResultObject are passed through without
        /// inspection. Only exceptions thrown by the controller fault the task, so callers must
        /// check the result object as well as catch exceptions.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> EditRdsCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.EditRdsCollection(itemId, collection);
            });
        }

        /// <summary>
        /// Takes a whole collection object, not separate settings. What is read from it is decided
        /// by the controller's EditRdsCollectionSettings.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> EditRdsCollectionSettingsAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.EditRdsCollectionSettings(itemId, collection);
            });
        }

        /// <summary>
        /// Filter, sort and paging values are forwarded with no range checks. With startRow 20 and
        /// maximumRows 10 the controller receives exactly 20 and 10, and a negative or zero value
        /// reaches it just as unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionPaged> GetRdsCollectionsPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCollectionsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RemoveRdsCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveRdsCollection(itemId, collection);
            });
        }

        /// <summary>
        /// Unlike the other paged server queries, this one takes no organization or package scope.
        /// Only the filter, sort and paging values reach the controller.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsServersPaged> GetRdsServersPagedAsync(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServersPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// The packageId is the only scope argument. It is forwarded ahead of the same filter and
        /// paging values the other paged queries use.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsServersPaged> GetFreeRdsServersPagedAsync(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetFreeRdsServersPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// collectionId is nullable and forwarded as is, so a null reaches the controller
        /// unchanged. The wrapper picks no default and does not treat null differently from a
        /// value.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsServersPaged> GetOrganizationRdsServersPagedAsync
        (int itemId, int? collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationRdsServersPaged(itemId, collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// Same paged shape as the organization server query, but with no collection argument at
        /// all.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsServersPaged> GetOrganizationFreeRdsServersPagedAsync
        (int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationFreeRdsServersPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// The parameter keeps the name rdsSeverId here and in
        /// SetRDServerNewConnectionAllowedAsync. Callers using named arguments must spell it that
        /// way.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsServer> GetRdsServerAsync(int rdsSeverId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServer(rdsSeverId);
            });
        }

        /// <summary>
        /// The argument order here is itemId, flag, then server id, and the controller receives
        /// them in that same order. Swapping the two integers at a call site would compile without
        /// error.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> SetRDServerNewConnectionAllowedAsync(int itemId, bool newConnectionAllowed, int rdsSeverId)
        {
            return await Task.Run(() =>
            {
                return _base.SetRDServerNewConnectionAllowed(itemId, newConnectionAllowed, rdsSeverId);
            });
        }

        /// <summary>
        /// Like the other array-returning methods, this copies the controller's sequence into a
        /// fresh array after the await. A null result throws rather than producing null.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsServer[]> GetCollectionRdsServersAsync(int collectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetCollectionRdsServers(collectionId);
            })).ToArray();
        }

        /// <summary>
        /// Scoped by itemId rather than by collection. The result is copied into a new array after
        /// the await.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsServer[]> GetOrganizationRdsServersAsync(int itemId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetOrganizationRdsServers(itemId);
            })).ToArray();
        }

        /// <summary>
        /// itemId is nullable and is passed second, after the server object, the reverse of most
        /// methods here. A null itemId reaches the controller unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddRdsServerAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, int? itemId)
        {
            return await Task.Run(() =>
            {
                return _base.AddRdsServer(rdsServer, itemId);
            });
        }

        /// <summary>
        /// Both the server and the collection objects are forwarded as given. The wrapper does not
        /// look them up or reconcile them with itemId.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddRdsServerToCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection rdsCollection)
        {
            return await Task.Run(() =>
            {
                return _base.AddRdsServerToCollection(itemId, rdsServer, rdsCollection);
            });
        }

        /// <summary>
        /// Identifies the server by integer id rather than by object, unlike
        /// AddRdsServerToCollectionAsync.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> AddRdsServerToOrganizationAsync(int itemId, int serverId)
        {
            return await Task.Run(() =>
            {
                return _base.AddRdsServerToOrganization(itemId, serverId);
            });
        }

        /// <summary>
        /// Takes only the server id, with no organization scope. Any ownership check is left to the
        /// controller.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> RemoveRdsServerAsync(int rdsServerId)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveRdsServer(rdsServerId);
            });
        }

        /// <summary>
        /// Separate from RemoveRdsServerAsync and routed to its own controller member. The wrapper
        /// treats both identically apart from the target.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> DetachRdsServerAsync(int rdsServerId)
        {
            return await Task.Run(() =>
            {
                return _base.DetachRdsServer(rdsServerId);
            });
        }

        /// <summary>
        /// The collection counterpart of DetachRdsServerAsync, also keyed by id alone.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> DetachRdsCollectionAsync(int rdsCollectionId)
        {
            return await Task.Run(() =>
            {
                return _base.DetachRdsCollection(rdsCollectionId);
            });
        }

        /// <summary>
        /// Mirrors AddRdsServerToCollectionAsync with the same argument order: itemId, server, then
        /// collection.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> RemoveRdsServerFromCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection rdsCollection)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveRdsServerFromCollection(itemId, rdsServer, rdsCollection);
            });
        }

        /// <summary>
        /// Takes the server id as an integer and forwards it after itemId.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> RemoveRdsServerFromOrganizationAsync(int itemId, int rdsServerId)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveRdsServerFromOrganization(itemId, rdsServerId);
            });
        }

        /// <summary>
        /// The whole server object is forwarded. The wrapper does not read or change any of its
        /// fields.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateRdsServerAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer)
        {
            return await Task.Run(() =>
            {
                return _base.UpdateRdsServer(rdsServer);
            });
        }

        /// <summary>
        /// Returns organization users as a new array built after the await. An empty membership
        /// gives an empty array, not null.
        /// </summary>
        public async Task<OrganizationUser[]> GetRdsCollectionUsersAsync(int collectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsCollectionUsers(collectionId);
            })).ToArray();
        }

        /// <summary>
        /// Keyed by account id rather than by organization or collection. The result is copied into
        /// a fresh array.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsCollection[]> GetRdsCollectionsByAccountIdAsync(int accountId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsCollectionsByAccountId(accountId);
            })).ToArray();
        }

        /// <summary>
        /// Returns the controller's paged object itself, not an array, so whatever totals it
        /// carries reach the caller unchanged.
        /// </summary>
        public async Task<OrganizationUsersPaged> GetRdsCollectionUsersPagedAsync(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCollectionUsersPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// Local admins come back in the same paged user type as the collection users query.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.OrganizationUsersPaged> GetRdsLocalAdminsPagedAsync(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsLocalAdminsPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// The ChocoOperationType value is forwarded last, after the paging values. The wrapper
        /// does not filter on it.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoApplicationsPaged> GetRdsServerChocoApplicationsAsync(int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServerChocoApplications(serverId, filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
            });
        }

        /// <summary>
        /// The collection-wide counterpart of the server application query, with an identical
        /// argument list apart from the id.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoApplicationsPaged> GetRdsCollectionChocoApplicationsAsync(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCollectionChocoApplications(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
            });
        }

        /// <summary>
        /// Installs one package on one server. The collection variant below takes an array of ids
        /// instead.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> InstallChocoPackageOnRdsServerAsync(int serverId, int packageId)
        {
            return await Task.Run(() =>
            {
                return _base.InstallChocoPackageOnRdsServer(serverId, packageId);
            });
        }

        /// <summary>
        /// packageIds is passed as the caller's own array, not a copy, so the controller sees the
        /// same array object the caller holds.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> InstallChocoPackagesOnRdsCollectionServersAsync(int collectionId, int[] packageIds)
        {
            return await Task.Run(() =>
            {
                return _base.InstallChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
            });
        }

        /// <summary>
        /// Same single-server shape as the install call. Only the target controller member differs.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UninstallChocoPackageOnRdsServerAsync(int serverId, int packageId)
        {
            return await Task.Run(() =>
            {
                return _base.UninstallChocoPackageOnRdsServer(serverId, packageId);
            });
        }

        /// <summary>
        /// The array of package ids is forwarded as the same object, as in the install variant.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UninstallChocoPackagesOnRdsCollectionServersAsync(int collectionId, int[] packageIds)
        {
            return await Task.Run(() =>
            {
                return _base.UninstallChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
            });
        }

        /// <summary>
        /// Upgrade follows the same single-server pattern as install and uninstall.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpgradeChocoPackageOnRdsServerAsync(int serverId, int packageId)
        {
            return await Task.Run(() =>
            {
                return _base.UpgradeChocoPackageOnRdsServer(serverId, packageId);
            });
        }

        /// <summary>
        /// The collection upgrade forwards the array unchanged, like the other collection-wide
        /// package operations.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpgradeChocoPackagesOnRdsCollectionServersAsync(int collectionId, int[] packageIds)
        {
            return await Task.Run(() =>
            {
                return _base.UpgradeChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
            });
        }

        /// <summary>
        /// Takes only the two ids. Which users are set is decided entirely by the controller.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetUsersToRdsCollectionAsync(int itemId, int collectionId)
        {
            return await Task.Run(() =>
            {
                return _base.SetUsersToRdsCollection(itemId, collectionId);
            });
        }

        /// <summary>
        /// The controller takes a list, so the array is converted inside the lambda before the
        /// call.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetUserToRDSCollectionsAsync(int itemId, int accountId, int[] rdsCollectionIds)
        {
            return await Task.Run(() =>
            {
                // ToList runs on the pool thread, so a null rdsCollectionIds throws there and
                // surfaces only when the task is awaited, not at the call site. The list is a
                // fresh copy, so changes the controller makes to it never touch the caller's
                // array.
                return _base.SetUserToRDSCollections(itemId, accountId, rdsCollectionIds.ToList());
            });
        }

        /// <summary>
        /// One of three methods that skip Task.Run. It awaits the controller's own awaitable
        /// directly, so this wrapper takes no extra pool thread. Because the method is async, even
        /// a synchronous throw from the controller is captured into the returned task.
        /// </summary>
        public async Task UpdateRDSLocalAdminsAsync(int collectionId)
        {
            await _base.UpdateRDSLocalAdmins(collectionId);
        }

        /// <summary>
        /// Returns a plain Task. Its completion only means the controller call returned; no result
        /// or status is passed back.
        /// </summary>
        public async Task RdsCollectionUsersResetParamsAsync(int collectionId)
        {
            await Task.Run(() =>
            {
                _base.RdsCollectionUsersResetParams(collectionId);
            });
        }

        /// <summary>
        /// Same no-result pattern as the parameter reset. Failures are visible only as exceptions
        /// from the awaited task.
        /// </summary>
        public async Task RDSCollectionUsersResetLocalAdminsAsync(int collectionId)
        {
            await Task.Run(() =>
            {
                _base.RDSCollectionUsersResetLocalAdmins(collectionId);
            });
        }

        /// <summary>
        /// The dictionary is returned as the controller built it, with no copying.
        /// </summary>
        public async Task<Dictionary<int, string>> GetAzureConnectedOrganizationsForDropdownAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetAzureConnectedOrganizationsForDropdown();
            });
        }

        /// <summary>
        /// users is copied into a list on the pool thread before the controller call. A null array
        /// therefore faults the returned task instead of throwing immediately.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddNewRdsCollectionUsersAsync(int packageId, int collectionId, OrganizationUser[] users)
        {
            return await Task.Run(() =>
            {
                return _base.AddNewRdsCollectionUsers(packageId, collectionId, users.ToList());
            });
        }

        /// <summary>
        /// Unlike AddNewRdsCollectionUsersAsync, this returns no result object. Callers learn of
        /// failure only through a thrown exception.
        /// </summary>
        public async Task AddNewRdsLocalAdminsAsync(int collectionId, OrganizationUser[] users)
        {
            await Task.Run(() =>
            {
                _base.AddNewRdsLocalAdmins(collectionId, users.ToList());
            });
        }

        /// <summary>
        /// The array is converted to a new list before the controller call, so the controller works
        /// on a copy.
        /// </summary>
        public async Task RDSCollectionUsersMarkForDeletionAsync(int collectionId, OrganizationUser[] users)
        {
            await Task.Run(() =>
            {
                _base.RDSCollectionUsersMarkForDeletion(collectionId, users.ToList());
            });
        }

        /// <summary>
        /// Shaped like the collection-user marking above but routed to the local-admin member.
        /// </summary>
        public async Task RDSLocalAdminsMarkForDeletionAsync(int collectionId, OrganizationUser[] users)
        {
            await Task.Run(() =>
            {
                _base.RDSLocalAdminsMarkForDeletion(collectionId, users.ToList());
            });
        }

        /// <summary>
        /// Identifies the collection by name, not id. The string is forwarded unchanged, including
        /// null or empty.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication[]> GetCollectionRemoteApplicationsAsync(int itemId, string collectionName)
        {
            return (await Task.Run(() =>
            {
                return _base.GetCollectionRemoteApplications(itemId, collectionName);
            })).ToArray();
        }

        /// <summary>
        /// Takes both the collection name and its id and forwards both. The wrapper does not check
        /// that they refer to the same collection.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.StartMenuApp[]> GetAvailableRemoteApplicationsAsync(int itemId, string collectionName, int collectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetAvailableRemoteApplications(itemId, collectionName, collectionId);
            })).ToArray();
        }

        /// <summary>
        /// Collection and application objects are forwarded as given. The wrapper does not load
        /// them by id.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddRemoteApplicationToCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication application)
        {
            return await Task.Run(() =>
            {
                return _base.AddRemoteApplicationToCollection(itemId, collection, application);
            });
        }

        /// <summary>
        /// Mirrors AddRemoteApplicationToCollectionAsync with the same argument order.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RemoveRemoteApplicationFromCollectionAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication application)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveRemoteApplicationFromCollection(itemId, collection, application);
            });
        }

        /// <summary>
        /// remoteApps is copied into a list inside the lambda. A null array throws on the pool
        /// thread and faults the returned task.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetRemoteApplicationsToRdsCollectionAsync(int itemId, int collectionId, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication[] remoteApps)
        {
            return await Task.Run(() =>
            {
                return _base.SetRemoteApplicationsToRdsCollection(itemId, collectionId, remoteApps.ToList());
            });
        }

        /// <summary>
        /// Returns a plain Task with no result. The settings object goes to the controller as is.
        /// </summary>
        public async Task SetFullDesktopSettingsAsync(int itemId, int collectionId, Providers.Base.RemoteDesktopServices.RdsFullDesktopSettings settings)
        {
            await Task.Run(() =>
            {
                _base.SetFullDesktopSettings(itemId, collectionId, settings);
            });
        }

        /// <summary>
        /// Reads settings by the same itemId and collectionId pair that SetFullDesktopSettingsAsync
        /// writes.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsFullDesktopSettings> GetFullDesktopSettingsAsync(int itemId, int collectionId)
        {
            return await Task.Run(() =>
            {
                return _base.GetFullDesktopSettings(itemId, collectionId);
            });
        }

        /// <summary>
        /// The count is returned unchanged. No caching applies, so each call reaches the
        /// controller.
        /// </summary>
        public async Task<int> GetOrganizationRdsUsersCountAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationRdsUsersCount(itemId);
            });
        }

        /// <summary>
        /// Same counting pattern as the user count, for servers.
        /// </summary>
        public async Task<int> GetOrganizationRdsServersCountAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationRdsServersCount(itemId);
            });
        }

        /// <summary>
        /// Same counting pattern again, for collections.
        /// </summary>
        public async Task<int> GetOrganizationRdsCollectionsCountAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationRdsCollectionsCount(itemId);
            });
        }

        /// <summary>
        /// The controller's string sequence is copied into a new array after the await.
        /// </summary>
        public async Task<string[]> GetApplicationUserGroupsAsync(int itemId, int collectionId, Providers.Base.RemoteDesktopServices.RemoteApplication remoteApp)
        {
            return (await Task.Run(() =>
            {
                return _base.GetApplicationUserGroups(itemId, collectionId, remoteApp);
            })).ToArray();
        }

        /// <summary>
        /// userGroups is copied into a list before the controller call. A null array faults the
        /// task rather than throwing at the call site.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetApplicationUserGroupsAsync(int itemId, int collectionId, Providers.Base.RemoteDesktopServices.RemoteApplication remoteApp, string[] userGroups)
        {
            return await Task.Run(() =>
            {
                return _base.SetApplicationUserGroups(itemId, collectionId, remoteApp, userGroups.ToList());
            });
        }

        /// <summary>
        /// Both ids are nullable and are passed collection first, then item. The combination that
        /// reaches the controller is exactly what the caller gave.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsUserSession[]> GetRdsUserSessionsAsync(int? collectionId, int? itemId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsUserSessions(collectionId, itemId);
            })).ToArray();
        }

        /// <summary>
        /// All five arguments are forwarded in order. Three identify the host in different ways
        /// (hostServer, serverId, azureServiceId), and choosing among them is left to the
        /// controller.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> LogOffRdsUserAsync(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Same arguments as LogOffRdsUserAsync but routed to a separate controller member.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RdsCollectionLogOffRdsUserAsync(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.RdsCollectionLogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Host names come back as a fresh string array built after the await.
        /// </summary>
        public async Task<string[]> GetRdsCollectionSessionHostsAsync(int collectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsCollectionSessionHosts(collectionId);
            })).ToArray();
        }

        /// <summary>
        /// Either the FQDN or the nullable ids may identify the server. All four are forwarded, and
        /// the wrapper does not require any of them.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsServerInfo> GetRdsServerInfoAsync(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServerInfo(itemId, fqdnName, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Same identifying arguments as the info query, routed to the status member.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsServerStatusInfo> GetRdsServerStatusAsync(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServerStatus(itemId, fqdnName, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Shares the four-argument server identification with RestartRdsServerAsync.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ShutDownRdsServerAsync(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.ShutDownRdsServer(itemId, fqdnName, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Forwarded exactly like ShutDownRdsServerAsync, differing only in the controller member
        /// called.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RestartRdsServerAsync(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.RestartRdsServer(itemId, fqdnName, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// Despite the paging arguments, this returns a plain array of users rather than the
        /// OrganizationUsersPaged type that GetRdsLocalAdminsPagedAsync returns.
        /// </summary>
        public async Task<OrganizationUser[]> GetRdsCollectionLocalAdminsPagedAsync(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsCollectionLocalAdminsPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            })).ToArray();
        }

        /// <summary>
        /// Awaits the controller's own awaitable without Task.Run, then copies its sequence into a
        /// new array on the continuation.
        /// </summary>
        public async Task<OrganizationUser[]> GetRdsCollectionLocalAdminsAsync(int collectionId)
        {
            return (await _base.GetRdsCollectionLocalAdmins(collectionId)).ToArray();
        }

        /// <summary>
        /// Takes only the collection id, so what gets saved is whatever state the controller
        /// already holds for that collection.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SaveRdsCollectionLocalAdminsAsync(int collectionId)
        {
            return await Task.Run(() =>
            {
                return _base.SaveRdsCollectionLocalAdmins(collectionId);
            });
        }

        /// <summary>
        /// Takes a server object, not an id, and forwards it unchanged.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> InstallSessionHostsCertificateAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer)
        {
            return await Task.Run(() =>
            {
                return _base.InstallSessionHostsCertificate(rdsServer);
            });
        }

        /// <summary>
        /// Keyed by service id. The certificate object is returned as the controller produced it.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate> GetRdsCertificateByServiceIdAsync(int serviceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCertificateByServiceId(serviceId);
            });
        }

        /// <summary>
        /// All three ids are nullable and forwarded as is. The wrapper applies no rule about which
        /// must be set.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate> GetRdsCertificateByItemIdAsync(int? itemId, int? serverId, int? azureServiceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCertificateByItemId(itemId, serverId, azureServiceId);
            });
        }

        /// <summary>
        /// The certificate object is passed straight through, and the outcome comes back as a
        /// ResultObject.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> AddRdsCertificateAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate certificate)
        {
            return await Task.Run(() =>
            {
                return _base.AddRdsCertificate(certificate);
            });
        }

        /// <summary>
        /// accountId is nullable. A null is forwarded unchanged, and the wrapper does not fill one
        /// in.
        /// </summary>
        public async Task<string> GetRdsSetupLetterAsync(int itemId, int? accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsSetupLetter(itemId, accountId);
            });
        }

        /// <summary>
        /// The to and cc strings are forwarded without parsing or validation. The returned integer
        /// is passed back uninterpreted.
        /// </summary>
        public async Task<int> SendRdsSetupLetterAsync(int itemId, int? accountId, string to, string cc)
        {
            return await Task.Run(() =>
            {
                return _base.SendRdsSetupLetter(itemId, accountId, to, cc);
            });
        }

        /// <summary>
        /// Settings are looked up by server id plus a settings name string, both forwarded
        /// unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsServerSettings> GetRdsServerSettingsAsync(int serverId, string settingsName)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsServerSettings(serverId, settingsName);
            });
        }

        /// <summary>
        /// Uses the same id-and-name key as the read, plus the settings object to store. The
        /// integer result is returned as is.
        /// </summary>
        public async Task<int> UpdateRdsServerSettingsAsync(int serverId, string settingsName, TalleRex.Providers.Base.RemoteDesktopServices.RdsServerSettings rdsServerSettings)
        {
            return await Task.Run(() =>
            {
                return _base.UpdateRdsServerSettings(serverId, settingsName, rdsServerSettings);
            });
        }

        /// <summary>
        /// Awaits the controller's awaitable directly, the third method here that skips Task.Run.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ImportCollectionAsync(int itemId, string collectionName, int? serviceId)
        {
            return await _base.ImportCollection(itemId, collectionName, serviceId);
        }

        /// <summary>
        /// The boolean comes straight from the controller. The wrapper adds no caching between this
        /// check and ImportCollectionAsync.
        /// </summary>
        public async Task<bool> ImportCollectionAllowedAsync(int serviceId)
        {
            return await Task.Run(() =>
            {
                return _base.ImportCollectionAllowed(serviceId);
            });
        }

        /// <summary>
        /// Returns the controller's integer unchanged.
        /// </summary>
        public async Task<int> GetRemoteDesktopServiceIdAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRemoteDesktopServiceId(itemId);
            });
        }

        /// <summary>
        /// recipients is passed as the caller's array itself, not copied, unlike the methods that
        /// convert arrays to lists.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SendMessageAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdsMessageRecipient[] recipients, string text, int itemId, int rdsCollectionId, string userName)
        {
            return await Task.Run(() =>
            {
                return _base.SendMessage(recipients, text, itemId, rdsCollectionId, userName);
            });
        }

        /// <summary>
        /// Messages are copied into a new array after the await.
        /// </summary>
        public async Task<Providers.Base.RemoteDesktopServices.RdsMessage[]> GetRdsMessagesByCollectionIdAsync(int rdsCollectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsMessagesByCollectionId(rdsCollectionId);
            })).ToArray();
        }

        /// <summary>
        /// The profile disk object is returned as the controller produced it.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionProfileDisk> GetRdsCollectionProfileDiskAsync(int collectionId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRdsCollectionProfileDisk(collectionId);
            });
        }

        /// <summary>
        /// The enable flag is forwarded alongside the profile disk object. The wrapper does not
        /// alter the object based on the flag.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetRdsCollectionProfileDiskAsync(int itemId,
            TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionProfileDisk profileDisk, bool enable)
        {
            return await Task.Run(() =>
            {
                return _base.SetRdsCollectionProfileDisk(itemId, profileDisk, enable);
            });
        }

        /// <summary>
        /// Custom settings are copied into a fresh array after the await.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionCustomSetting[]> GetRdsCollectionCustomSettingsAsync(int collectionId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdsCollectionCustomSettings(collectionId);
            })).ToArray();
        }

        /// <summary>
        /// Takes the whole collection object, as the other collection edits do.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateRdsCollectionCustomSettingsAsync(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return await Task.Run(() =>
            {
                return _base.UpdateRdsCollectionCustomSettings(itemId, collection);
            });
        }

        /// <summary>
        /// Takes no arguments. The result is copied into a new array.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.RdpCollectionSetting[]> GetRdpSettingsAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetRdpSettings();
            })).ToArray();
        }

        /// <summary>
        /// Returns a plain Task. The settings array is converted to a list on the pool thread, so a
        /// null array faults the task.
        /// </summary>
        public async Task UpdateRdpSettingsAsync(TalleRex.Providers.Base.RemoteDesktopServices.RdpCollectionSetting[] rdpSettings)
        {
            await Task.Run(() =>
            {
                _base.UpdateRdpSettings(rdpSettings.ToList());
            });
        }

        /// <summary>
        /// Azure services are copied into a new array after the await.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetAzureServicesAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetAzureServices();
            })).ToArray();
        }

        /// <summary>
        /// Same as GetAzureServicesAsync but scoped by itemId.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetAzureServicesByItemIdAsync(int itemId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetAzureServicesByItemId(itemId);
            })).ToArray();
        }

        /// <summary>
        /// Sources come back as a fresh array.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource[]> GetChocoSourcesAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetChocoSources();
            })).ToArray();
        }

        /// <summary>
        /// A single source is looked up by id and returned unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource> GetChocoSourceAsync(int id)
        {
            return await Task.Run(() =>
            {
                return _base.GetChocoSource(id);
            });
        }

        /// <summary>
        /// The integer result is passed back without interpretation.
        /// </summary>
        public async Task<int> AddChocoSourceAsync(TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource chocoSource)
        {
            return await Task.Run(() =>
            {
                return _base.AddChocoSource(chocoSource);
            });
        }

        /// <summary>
        /// No result is returned. Failures appear only as exceptions.
        /// </summary>
        public async Task UpdateChocoSourceAsync(TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource chocoSource)
        {
            await Task.Run(() =>
            {
                _base.UpdateChocoSource(chocoSource);
            });
        }

        /// <summary>
        /// Removal by id returns a plain Task with no status.
        /// </summary>
        public async Task RemoveChocoSourceAsync(int id)
        {
            await Task.Run(() =>
            {
                _base.RemoveChocoSource(id);
            });
        }

        /// <summary>
        /// status is nullable and forwarded as is. A null reaches the controller unchanged, and the
        /// wrapper applies no default filter.
        /// </summary>
        public async Task<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackagesPaged> GetChocoPackagesPagedAsync(int sourceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus? status)
        {
            return await Task.Run(() =>
            {
                return _base.GetChocoPackagesPaged(sourceId, filterColumn, filterValue, sortColumn, startRow, maximumRows, status);
            });
        }

        /// <summary>
        /// packageIds is forwarded as the same array object, not converted to a list.
        /// </summary>
        public async Task UpdateChocoPackagesAsync(int[] packageIds, TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus status)
        {
            await Task.Run(() =>
            {
                _base.UpdateChocoPackages(packageIds, status);
            });
        }

        /// <summary>
        /// Organizations are copied into a new array after the await.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.ExchangeOrganizationExt[]> GetExchangeOrganizationsWithRdsCollectionAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetExchangeOrganizationsWithRdsCollection();
            })).ToArray();
        }

        /// <summary>
        /// Unlike the other array-returning methods, this applies no ToArray. The controller's
        /// result object is returned to the caller without a copy.
        /// </summary>
        public async Task<int[]> GetAllRdsAccountIdsAsync(int packageId)
        {
            return await Task.Run(() =>
            {
                return _base.GetAllRdsAccountIds(packageId);
            });
        }
    }
}
