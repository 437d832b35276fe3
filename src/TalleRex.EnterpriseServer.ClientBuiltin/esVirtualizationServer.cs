/*
 * Exposes the virtualization controller's operations as task-returning methods. Each method passes
 * its arguments unchanged to one synchronous call on a controller that the constructor builds
 * around the injected IVirtualizationServerController, runs that call on the thread pool with
 * Task.Run and awaits it. Where the controller hands back a List<T>, the result is copied into an
 * array with ToArray, so callers get arrays whether the controller returns a list or an array. The
 * readonly controller field is the only shared state, no call order is required, and no method
 * validates, caches or retries anything.
 */
using System;
using System.Collections.Generic;

using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.Providers.Base.Virtualization.Replication;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Virtualization;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	/// <summary>
	/// Holds no per-call state, since every method reads only the readonly controller field.
	/// Concurrent calls on one instance therefore reach the same controller object from different
	/// thread-pool threads.
	/// </summary>
	public class esVirtualizationServer
	{
		/// <summary>
		/// Set once in the constructor and never reassigned. Every forwarding method calls into
		/// this one object, so any state the controller keeps is shared by all calls made through
		/// this wrapper.
		/// </summary>
		private readonly TalleRex.EnterpriseServer.Controllers.esVirtualizationServerController _base;

		/// <summary>
		/// The injected IVirtualizationServerController is not stored here. It is handed to the
		/// controller's constructor, and only the resulting controller is kept, so all later calls
		/// go through that object.
		/// </summary>
		public esVirtualizationServer(IVirtualizationServerController virtualizationServerController)
		{
			_base = new TalleRex.EnterpriseServer.Controllers.esVirtualizationServerController(virtualizationServerController);
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails> GetExternalNetworkDetailsAsync(int packageId)
		{
			// Task.Run queues the synchronous controller call on a thread-pool thread, and the
			// await hands back its result. A pool thread stays busy for the whole controller call.
			// No cancellation token is taken, so once queued the call runs to completion even if
			// the caller stops waiting. An exception thrown by the controller reaches the caller
			// when the task is awaited, unwrapped rather than inside an AggregateException.
			return await System.Threading.Tasks.Task.Run(() => _base.GetExternalNetworkDetails(packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> ImportVirtualMachineAsync(int packageId,
			int serviceId,
			string vmId,
			string osTemplateFile,
			string adminPassword,
			bool startShutdownAllowed,
			bool pauseResumeAllowed,
			bool rebootAllowed,
			bool resetAllowed,
			bool reinstallAllowed,
			string externalNicMacAddress,
			int[] externalAddresses,
			string managementNicMacAddress,
			int managementAddress)
		{
			// The fourteen arguments go through in the same order as the controller's parameter
			// list. Five are bools and five are strings, so swapping two of the same type at
			// either call site still compiles but changes the meaning of the call. The
			// externalAddresses array is passed by reference, not copied.
			return await System.Threading.Tasks.Task.Run(() => _base.ImportVirtualMachine(packageId, serviceId, vmId, osTemplateFile, adminPassword, startShutdownAllowed, pauseResumeAllowed, rebootAllowed, resetAllowed, reinstallAllowed, externalNicMacAddress, externalAddresses, managementNicMacAddress, managementAddress));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateVirtualMachineConfigurationAsync(int itemId,
			int cpuCores,
			int ramMB,
			int hddGB,
			int hddIOPSmin,
			int hddIOPSmax,
			int snapshots,
			bool dvdInstalled,
			bool bootFromCD,
			bool numLock,
			VirtualMachine otherSettings)
		{
			// otherSettings is a reference object captured by the lambda, so the controller
			// receives that same instance and not a copy. Changes the caller makes to it before
			// the returned task completes can be seen by the controller call.
			return await System.Threading.Tasks.Task.Run(() => _base.UpdateVirtualMachineConfiguration(itemId, cpuCores, ramMB, hddGB, hddIOPSmin, hddIOPSmax, snapshots, dvdInstalled, bootFromCD, numLock, otherSettings));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualSwitch[]> GetExternalSwitchesAsync(int serviceId, string computerName)
		{
			// The controller's array is returned as it is, with no copy. Only the methods whose
			// controller call returns a List<T> build a new array.
			return await System.Threading.Tasks.Task.Run(() => _base.GetExternalSwitches(serviceId, computerName));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.PerformanceMetric[]> GetPerformanceMetricsAsync(int itemId, string vmId, TalleRex.Providers.Base.Virtualization.PerformanceMetricCounter counter)
		{
			// counter is an enum value forwarded unchanged. Nothing here checks that it is a
			// defined member, so an integer cast to the enum type passes straight through to the
			// controller.
			return await System.Threading.Tasks.Task.Run(() => _base.GetPerformanceMetrics(itemId, vmId, counter));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetStorageSupportedServicesAsync()
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetStorageSupportedServices());
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.ScvmmVmTemplate[]> GetScVmmTemplatesAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetScVmmTemplates(packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.ScvmmVmTemplate[]> GetScVmmTemplatesByServiceIdAsync(int serviceId)
		{
			// The package-based and service-based template lookups are two separate controller
			// calls. This wrapper does not derive one from the other, so each needs its own
			// identifier.
			return await System.Threading.Tasks.Task.Run(() => _base.GetScVmmTemplatesByServiceId(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.KeyValue[]> GetServiceSettingsByPackageIdAsync(int packageId)
		{
			// The controller returns a List<KeyValue>, and ToArray copies its elements into a new
			// array of the same length. A list of 3 settings becomes a 3-element array, and an
			// empty list becomes an empty array rather than null.
			List<KeyValue> list = await System.Threading.Tasks.Task.Run(() => _base.GetServiceSettingsByPackageId(packageId));
			// No ConfigureAwait(false) is used, so this ToArray line runs after the await on the
			// caller's synchronization context when one exists, and on a pool thread otherwise.
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.KeyValue[]> GetServiceSettingsByServiceIdAsync(int serviceId)
		{
			List<KeyValue> list = await System.Threading.Tasks.Task.Run(() => _base.GetServiceSettingsByServiceId(serviceId));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<string[]> GetServersAsync(int packageId)
		{
			// The string array from the controller is handed back without copying, so the caller
			// and the controller hold the same array object.
			return await System.Threading.Tasks.Task.Run(() => _base.GetServers(packageId));
		}

		public async System.Threading.Tasks.Task<string> GetVmServerAsync(int packageId, string vmId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVmServer(packageId, vmId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachineMetaItemsPaged> GetVirtualMachinesAsync(
			int packageId,
			string filterColumn,
			string filterValue,
			string sortColumn,
			int startRow,
			int maximumRows,
			bool recursive
			)
		{
			// The paging and filter arguments pass through untouched. startRow, maximumRows and
			// sortColumn are not range-checked or validated here, so a negative row count or an
			// unknown column reaches the controller as given.
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachines(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine[]> GetVirtualMachinesByServiceIdAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachinesByServiceId(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachineMetaItem[]> GetVirtualMachinesBySpaceIdAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachinesBySpaceId(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine> GetVirtualMachineItemAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineItem(itemId));
		}

		public async System.Threading.Tasks.Task<string> EvaluateVirtualMachineTemplateAsync(int itemId,
			string template)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.EvaluateVirtualMachineTemplate(itemId, template));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PrivateIPAddressesPaged> GetPackagePrivateIPAddressesPagedAsync(
			int packageId,
			string filterColumn,
			string filterValue,
			string sortColumn,
			int startRow,
			int maximumRows
			)
		{
			// Takes the same six paging arguments as GetVirtualMachinesAsync, without the
			// recursive flag, and forwards them in the same order.
			return await System.Threading.Tasks.Task.Run(() => _base.GetPackagePrivateIPAddressesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PrivateIPAddress[]> GetPackagePrivateIPAddressesAsync(int packageId)
		{
			// The PrivateIPAddress list is copied element by element into a fresh array. Later
			// changes to the controller's list do not show up in the returned array, although the
			// address objects themselves are shared.
			List<PrivateIPAddress> list = await System.Threading.Tasks.Task.Run(() => _base.GetPackagePrivateIPAddresses(packageId));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails> GetPrivateNetworkDetailsAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetPrivateNetworkDetails(packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachinePermission[]> GetSpaceUserPermissionsAsync(int packageId)
		{
			// Reading permissions converts the controller's list to an array. The matching update
			// method below sends the caller's array straight to the controller, so the two
			// directions use different collection shapes at the controller boundary.
			List<VirtualMachinePermission> list = await System.Threading.Tasks.Task.Run(() => _base.GetSpaceUserPermissions(packageId));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<int> UpdateSpaceUserPermissionsAsync(int packageId, VirtualMachinePermission[] permissions)
		{
			// permissions is passed by reference. If the caller changes the array before the
			// returned task finishes, the controller may see those changes, so it should be left
			// alone until the await completes.
			return await System.Threading.Tasks.Task.Run(() => _base.UpdateSpaceUserPermissions(packageId, permissions));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Log.LogRecord[]> GetSpaceAuditLogAsync(int packageId,
			DateTime startPeriod,
			DateTime endPeriod,
			int severity,
			string sortColumn,
			int startRow,
			int maximumRows)
		{
			// startPeriod and endPeriod are DateTime values, so the controller receives them
			// exactly as they were at the call. severity is a plain int, and no mapping or range
			// check happens here.
			List<LogRecord> list = await System.Threading.Tasks.Task.Run(() => _base.GetSpaceAuditLog(packageId, startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Log.LogRecord[]> GetVirtualMachineAuditLogAsync(int itemId,
			DateTime startPeriod,
			DateTime endPeriod,
			int severity,
			string sortColumn,
			int startRow,
			int maximumRows)
		{
			// Same argument shape and list-to-array copy as the space audit log, but keyed by the
			// item id instead of the package id.
			List<LogRecord> list = await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineAuditLog(itemId, startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Config.LibraryItem[]> GetOperatingSystemTemplatesAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetOperatingSystemTemplates(packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Config.LibraryItem[]> GetOperatingSystemTemplatesByServiceIdAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetOperatingSystemTemplatesByServiceId(serviceId));
		}

		public async System.Threading.Tasks.Task<int> GetMaximumCpuCoresNumberAsync(int packageId, string server)
		{
			// The int comes straight from the controller. The wrapper applies no minimum, maximum
			// or default to it.
			return await System.Threading.Tasks.Task.Run(() => _base.GetMaximumCpuCoresNumber(packageId, server));
		}

		public async System.Threading.Tasks.Task<string> GetDefaultExportPathAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetDefaultExportPath(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> GetOperatingSystemTemplateDiskSizeAsync(int packageId,
			string server, string osTemplateFile)
		{
			// Returns the controller's IntResult object unchanged, with no unwrapping of its
			// value.
			return await System.Threading.Tasks.Task.Run(() => _base.GetOperatingSystemTemplateDiskSize(packageId, server, osTemplateFile));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> CreateDefaultVirtualMachineAsync(int packageId,
			string server,
			string hostname,
			string osTemplate,
			string password,
			string summaryLetterEmail)
		{
			// Only six arguments reach CreateDefaultVirtualMachine, and every other machine
			// setting is left to the controller. Compare this with the full
			// CreateVirtualMachineAsync below.
			return await System.Threading.Tasks.Task.Run(() => _base.CreateDefaultVirtualMachine(packageId,
			server,
			hostname,
			osTemplate,
			password,
			summaryLetterEmail));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> CreateVirtualMachineAsync(int packageId,
			string server,
			string hostname,
			string osTemplateFile,
			string password,
			string summaryLetterEmail,
			int cpuCores,
			int ramMB,
			int hddGB,
			int hddIOPSmin,
			int hddIOPSmax,
			int snapshots,
			bool dvdInstalled,
			bool bootFromCD,
			bool numLock,
			int externalAddressesNumber,
			bool randomExternalAddresses,
			int[] externalAddresses,
			int privateAddressesNumber,
			bool randomPrivateAddresses,
			string[] privateAddresses,
			bool skipAddManagementNetwork,
			VirtualMachine otherSettings,
			string[] availabilitySets,
			string scvmmTemplateId)
		{
			// All 25 arguments are forwarded positionally in declaration order. Several adjacent
			// ones share a type, such as cpuCores through snapshots (six ints) and the three bools
			// after them, so a reordering at either end compiles silently. The arrays and
			// otherSettings are passed by reference, not copied.
			return await System.Threading.Tasks.Task.Run(() => _base.CreateVirtualMachine(packageId,
			server,
			hostname,
			osTemplateFile,
			password,
			summaryLetterEmail,
			cpuCores,
			ramMB,
			hddGB,
			hddIOPSmin,
			hddIOPSmax,
			snapshots,
			dvdInstalled,
			bootFromCD,
			numLock,
			externalAddressesNumber,
			randomExternalAddresses,
			externalAddresses,
			privateAddressesNumber,
			randomPrivateAddresses,
			privateAddresses,
			skipAddManagementNetwork,
			otherSettings,
			availabilitySets,
			scvmmTemplateId));
		}

		public async System.Threading.Tasks.Task<byte[]> GetVirtualMachineThumbnailAsync(int itemId, TalleRex.Providers.Base.Virtualization.ThumbnailSize size)
		{
			// The thumbnail bytes are returned in the controller's array without copying. size is
			// forwarded as given.
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineThumbnail(itemId, size));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine> GetVirtualMachineGeneralDetailsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineGeneralDetails(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine> GetVirtualMachineWithServerAndClusterNameAsync(int itemId,
			string dispatchedServerName,
			string dispatchedClusterName)
		{
			// Both name strings are forwarded unchanged with the item id. Null or empty values are
			// not replaced here.
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineWithServerAndClusterName(itemId, dispatchedServerName, dispatchedClusterName));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter[]> GetVirtualMachineNetworkingDetailsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineNetworkingDetails(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine> GetVirtualMachineExtendedInfoAsync(int serviceId, string vmId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineExtendedInfo(serviceId, vmId));
		}

		public async System.Threading.Tasks.Task<int> CancelVirtualMachineJobAsync(string jobId)
		{
			// A job is cancelled by its string id alone, with no item id. The int result is
			// whatever the controller returns.
			return await System.Threading.Tasks.Task.Run(() => _base.CancelVirtualMachineJob(jobId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateVirtualMachineHostNameAsync(int itemId,
			string hostname,
			bool updateNetBIOS)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.UpdateVirtualMachineHostName(itemId, hostname, updateNetBIOS));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ChangeVirtualMachineStateAsync(int itemId,
			TalleRex.Providers.Base.Virtualization.VirtualMachineRequestedState state)
		{
			// The requested state enum is forwarded unchanged. Whether a transition is allowed is
			// decided entirely by the controller.
			return await System.Threading.Tasks.Task.Run(() => _base.ChangeVirtualMachineState(itemId, state));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.ConcreteJob[]> GetVirtualMachineJobsAsync(int itemId)
		{
			// Jobs arrive as a List<ConcreteJob> and leave as a new array of the same length. Zero
			// jobs give an empty array.
			List<ConcreteJob> list = await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineJobs(itemId));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task UpdateMacAddressAsync(int itemId, string adapter, string mac)
		{
			// Uses the Task.Run overload that takes an Action, so the returned Task carries no
			// value. Awaiting it only tells the caller that the call finished or rethrows its
			// exception.
			await System.Threading.Tasks.Task.Run(() => _base.UpdateMacAddress(itemId, adapter, mac));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ChangeAdministratorPasswordAsync(int itemId,
			string password)
		{
			// The password string is captured in the lambda's closure and stays referenced there
			// until the queued call finishes.
			return await System.Threading.Tasks.Task.Run(() => _base.ChangeAdministratorPassword(itemId, password));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachine> GetVirtualMachineConfigurationDetailsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineConfigurationDetails(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Config.LibraryItem> GetInsertedDvdDiskAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetInsertedDvdDisk(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Config.LibraryItem[]> GetLibraryDisksAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetLibraryDisks(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetServicesWithExtendedDvdSupportAsync()
		{
			// The controller returns an array here, so it is passed on as is.
			// GetAllVPSServicesAsync below returns a list that must be copied, even though both
			// return the same element type.
			return await System.Threading.Tasks.Task.Run(() => _base.GetServicesWithExtendedDvdSupport());
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetAllVPSServicesAsync()
		{
			// The ServiceInfo list is copied into a new array, giving callers the same array shape
			// as the other service lookups.
			List<ServiceInfo> list = await System.Threading.Tasks.Task.Run(() => _base.GetAllVPSServices());
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Config.LibraryItem[]> GetLibraryDisksForPolicyEditorAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetLibraryDisksForPolicyEditor(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> InsertDvdDiskAsync(int itemId,
			string isoPath)
		{
			// isoPath is forwarded as a raw string. Nothing here checks that it names an existing
			// library item.
			return await System.Threading.Tasks.Task.Run(() => _base.InsertDvdDisk(itemId, isoPath));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> EjectDvdDiskAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.EjectDvdDisk(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachineSnapshot[]> GetVirtualMachineSnapshotsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineSnapshots(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.VirtualMachineSnapshot> GetSnapshotAsync(int itemId, string snaphostId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetSnapshot(itemId, snaphostId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> CreateSnapshotAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.CreateSnapshot(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ApplySnapshotAsync(int itemId, string snapshotId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.ApplySnapshot(itemId, snapshotId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RenameSnapshotAsync(
			int itemId,
			string snapshotId,
			string newName)
		{
			// The three arguments go through in order, and snapshotId and newName are both
			// strings. Swapping them compiles but renames the wrong thing.
			return await System.Threading.Tasks.Task.Run(() => _base.RenameSnapshot(itemId, snapshotId, newName));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteSnapshotAsync(int itemId,
			string snapshotId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.DeleteSnapshot(itemId, snapshotId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteSnapshotSubtreeAsync(int itemId,
			string snapshotId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.DeleteSnapshotSubtree(itemId, snapshotId));
		}

		public async System.Threading.Tasks.Task<byte[]> GetSnapshotThumbnailAsync(int itemId,
			string snapshotId,
			TalleRex.Providers.Base.Virtualization.ThumbnailSize size)
		{
			// Same pattern as the machine thumbnail, with an added snapshot id. The byte array is
			// returned uncopied.
			return await System.Threading.Tasks.Task.Run(() => _base.GetSnapshotThumbnail(itemId, snapshotId, size));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails> GetExternalNetworkAdapterDetailsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetExternalNetworkAdapterDetails(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddVirtualMachineExternalIPAddressesAsync(int itemId,
			bool selectRandom,
			int addressesNumber,
			int[] addressId)
		{
			// addressId is an int array of address identifiers and is forwarded with the
			// selectRandom flag and addressesNumber. Any combination of these three is left for
			// the controller to resolve.
			return await System.Threading.Tasks.Task.Run(() => _base.AddVirtualMachineExternalIPAddresses(itemId,
			selectRandom,
			addressesNumber,
			addressId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetVirtualMachinePrimaryExternalIPAddressAsync(
			int itemId,
			int addressId
			)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.SetVirtualMachinePrimaryExternalIPAddress(itemId, addressId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteVirtualMachineExternalIPAddressesAsync(int itemId,
			int[] addressId)
		{
			// Removes addresses by int identifier. The array is passed by reference and should not
			// be changed until the task completes.
			return await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualMachineExternalIPAddresses(itemId, addressId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails> GetPrivateNetworkAdapterDetailsAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetPrivateNetworkAdapterDetails(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddVirtualMachinePrivateIPAddressesAsync(int itemId,
			bool selectRandom,
			int addressesNumber,
			string[] addresses)
		{
			// Private addresses are added as strings, while deletion below takes int identifiers.
			// The two calls use different kinds of input for the same address set.
			return await System.Threading.Tasks.Task.Run(() => _base.AddVirtualMachinePrivateIPAddresses(itemId, selectRandom, addressesNumber, addresses));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetVirtualMachinePrimaryPrivateIPAddressAsync(int itemId, int addressId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.SetVirtualMachinePrimaryPrivateIPAddress(itemId, addressId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteVirtualMachinePrivateIPAddressesAsync(int itemId,
			int[] addressId)
		{
			// Mirrors the external-address deletion, with an int array of identifiers forwarded
			// unchanged.
			return await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualMachinePrivateIPAddresses(itemId, addressId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachinePermission[]> GetVirtualMachinePermissionsAsync(int itemId)
		{
			List<VirtualMachinePermission> list = await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachinePermissions(itemId));
			return list.ToArray();
		}

		public async System.Threading.Tasks.Task<int> UpdateVirtualMachineUserPermissionsAsync(int itemId,
			VirtualMachinePermission[] permissions)
		{
			// Returns the controller's int directly. The permissions array is shared with the
			// controller, not copied.
			return await System.Threading.Tasks.Task.Run(() => _base.UpdateVirtualMachineUserPermissions(itemId, permissions));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteVirtualMachineAsync(int itemId, bool saveFiles, bool exportVps, string exportPath)
		{
			// Four arguments: the item id, two bools and the export path. exportPath is forwarded
			// even when exportVps is false, and the wrapper does not clear it.
			return await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualMachine(itemId, saveFiles, exportVps, exportPath));
		}

		public async System.Threading.Tasks.Task<int> ReinstallVirtualMachineAsync(int itemId,
			string adminPassword,
			bool preserveVirtualDiskFiles,
			bool saveVirtualDisk,
			bool exportVps,
			string exportPath)
		{
			// Unlike DeleteVirtualMachineAsync, which returns a ResultObject, this returns a plain
			// int from the controller. Callers must read the two outcomes differently.
			return await System.Threading.Tasks.Task.Run(() => _base.ReinstallVirtualMachine(itemId,
			adminPassword,
			preserveVirtualDiskFiles,
			saveVirtualDisk,
			exportVps,
			exportPath));
		}

		public async System.Threading.Tasks.Task<string> GetVirtualMachineSummaryTextAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualMachineSummaryText(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SendVirtualMachineSummaryLetterAsync(int itemId, string to, string bcc)
		{
			// to and bcc are forwarded as given, with no splitting, trimming or null replacement
			// in this method.
			return await System.Threading.Tasks.Task.Run(() => _base.SendVirtualMachineSummaryLetter(itemId, to, bcc));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Replication.CertificateInfo[]> GetCertificatesAsync(int serviceId, string remoteServer)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetCertificates(serviceId, remoteServer));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetReplicaServerAsync(
			int serviceId,
			string remoteServer,
			string thumbprint,
			string storagePath)
		{
			// The thumbprint and storage path pass through as raw strings alongside the service id
			// and remote server name.
			return await System.Threading.Tasks.Task.Run(() => _base.SetReplicaServer(serviceId, remoteServer, thumbprint, storagePath));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UnsetReplicaServerAsync(
			int serviceId,
			string remoteServer)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.UnsetReplicaServer(serviceId, remoteServer));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Replication.ReplicationServerInfo> GetReplicaServerAsync(
			int serviceId,
			string remoteServer)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetReplicaServer(serviceId, remoteServer));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Replication.VmReplication> GetReplicationAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetReplication(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.Replication.ReplicationDetailInfo> GetReplicationInfoAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetReplicationInfo(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetVmReplicationAsync(
			int itemId,
			VmReplication replication)
		{
			// replication is a reference object passed to the controller as the same instance, so
			// the caller's later edits before completion may be observed.
			return await System.Threading.Tasks.Task.Run(() => _base.SetVmReplication(itemId, replication));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DisableVmReplicationAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.DisableVmReplication(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> PauseReplicationAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.PauseReplication(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ResumeReplicationAsync(int itemId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.ResumeReplication(itemId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetwork[]> GetVirtualNetworksAsync(int? packageId)
		{
			// packageId is a nullable int, and a null value is forwarded as null, not replaced by
			// a default.
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualNetworks(packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetworkExtended[]> GetVirtualNetworksExtendedAsync(
			int? packageId,
			string filterColumn,
			string filterValue,
			string sortColumn,
			int startRow,
			int maximumRows)
		{
			// Like the other paged lookups, but the package id is nullable, so a null goes through
			// to the controller together with the filter and paging arguments.
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualNetworksExtended(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetwork> GetVirtualNetworkAsync(int id)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualNetwork(id));
		}

		public async System.Threading.Tasks.Task<int> CreateOrUpdateVirtualNetworkAsync(VirtualNetwork network)
		{
			// One call serves both creation and update. The returned int comes from the controller
			// unchanged.
			return await System.Threading.Tasks.Task.Run(() => _base.CreateOrUpdateVirtualNetwork(network));
		}

		public async System.Threading.Tasks.Task DeleteVirtualNetworkAsync(int id)
		{
			// Awaiting this Task only signals completion. A failure in DeleteVirtualNetwork is
			// rethrown to the awaiting caller.
			await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualNetwork(id));
		}

		public async System.Threading.Tasks.Task AllocateVirtualNetworkAsync(int id, int packageId)
		{
			// Takes the same (id, packageId) pair as DeallocateVirtualNetworkAsync. Both return a
			// value-less Task, so success is shown only by the absence of an exception.
			await System.Threading.Tasks.Task.Run(() => _base.AllocateVirtualNetwork(id, packageId));
		}

		public async System.Threading.Tasks.Task DeallocateVirtualNetworkAsync(int id, int packageId)
		{
			await System.Threading.Tasks.Task.Run(() => _base.DeallocateVirtualNetwork(id, packageId));
		}

		public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Virtualization.PortProfile[]> GetPortProfilesAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetPortProfiles(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.ServiceVirtualNetworkSubnets[]> GetAllVirtualNetworkSubnetsAsync()
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetAllVirtualNetworkSubnets());
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.ServiceVirtualNetworkSubnets[]> GetAvailableForImportVirtualNetworkSubnetsAsync()
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetAvailableForImportVirtualNetworkSubnets());
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Users.UserInfo[]> GetUsersForImportNetworkAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetUsersForImportNetwork(serviceId));
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Packages.PackageInfo[]> GetPackagesForImportNetworkAsync(int serviceId, int userId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetPackagesForImportNetwork(serviceId, userId));
		}

		public async System.Threading.Tasks.Task ImportVirtualNetworkAsync(int serviceId, string networkName, int userId, int packageId)
		{
			// Four arguments in order: service id, network name, user id, package id. The three
			// ints sit at positions 1, 3 and 4, so swapping userId and packageId compiles
			// unnoticed.
			await System.Threading.Tasks.Task.Run(() => _base.ImportVirtualNetwork(serviceId, networkName, userId, packageId));
		}

		public async System.Threading.Tasks.Task<bool> IsVirtualNetworkEnabledAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.IsVirtualNetworkEnabled(packageId));
		}

		public async System.Threading.Tasks.Task<bool> IsVirtualNetworkEnabledByServiceIdAsync(int serviceId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.IsVirtualNetworkEnabledByServiceId(serviceId));
		}

		public async System.Threading.Tasks.Task<bool> IsScVmmEnabledAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.IsScVmmEnabled(packageId));
		}

		public async System.Threading.Tasks.Task<string[]> GetAvailabilitySetsAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetAvailabilitySets(packageId));
		}

		public async System.Threading.Tasks.Task<bool> ConnectToScmmServerAsync(int serviceId, string server)
		{
			// The bool result is passed back unchanged. The server string is not checked here.
			return await System.Threading.Tasks.Task.Run(() => _base.ConnectToScmmServer(serviceId, server));
		}


		#region Virtual Machines Templates

		/// <summary>
		/// Template lookups follow the same forwarding pattern, and the controller's arrays are
		/// returned without copying.
		/// </summary>
		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate[]> GetVmTemplatesAsync()
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVmTemplates());
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate[]> GetVmTemplatesByPackageIdAsync(int packageId)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVmTemplatesByPackageId(packageId));
		}

		public async System.Threading.Tasks.Task<bool> AnyVmTemplateAsync()
		{
			return await System.Threading.Tasks.Task.Run(() => _base.AnyVmTemplate());
		}

		public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate> GetVmTemplateByIdAsync(int id)
		{
			return await System.Threading.Tasks.Task.Run(() => _base.GetVmTemplateById(id));
		}

		public async System.Threading.Tasks.Task<int> SetVmTemplateAsync(VmTemplate template)
		{
			// Saving a template returns the controller's int. The template object is passed by
			// reference.
			return await System.Threading.Tasks.Task.Run(() => _base.SetVmTemplate(template));
		}

		public async System.Threading.Tasks.Task DeleteVmTemplateAsync(int id)
		{
			// Deletion by id returns a value-less Task, so only completion or an exception reaches
			// the caller.
			await System.Threading.Tasks.Task.Run(() => _base.DeleteVmTemplate(id));
		}

		#endregion
	}
}
