/*
 * Exposes operating-system and ODBC data-source operations as awaitable methods by forwarding each
 * call to one esOperatingSystemsController, built from the injected IOperatingSystemController.
 * Each method runs the blocking controller call on the thread pool through Task.Run, and any
 * exception the controller throws surfaces at the caller's await.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.OS;
using System.Data;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public class esOperatingSystems
	{
		/// <summary>
		/// Created once in the constructor and shared by every method.
		/// </summary>
		private readonly esOperatingSystemsController _base;
		
		public esOperatingSystems(IOperatingSystemController operatingSystemController)
		{
			this._base = new esOperatingSystemsController(operatingSystemController);
		}
			
		/// <summary>
		/// Task.Run only moves the call off the caller's thread; the work stays synchronous and
		/// holds a pool thread until it returns.
		/// </summary>
		public async Task<DataSet> GetRawOdbcSourcesPagedAsync(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
		{
			return await Task.Run(() =>
			{
				return _base.GetRawOdbcSourcesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
			});
		}
		public async Task<string[]> GetInstalledOdbcDriversAsync(int packageId)
		{
			return await Task.Run(() =>
			{
				return _base.GetInstalledOdbcDrivers(packageId);
			});
		}
		public async Task<SystemDSN[]> GetOdbcSourcesAsync(int packageId, bool recursive)
		{
			// After the await, ToArray turns the controller's result into the SystemDSN[] this
			// method returns.
			return (await Task.Run(() =>
			{
				return _base.GetOdbcSources(packageId, recursive);
			})).ToArray();
		}
		public async Task<SystemDSN> GetOdbcSourceAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetOdbcSource(itemId);
			});
		}
		public async Task<int> AddOdbcSourceAsync(SystemDSN item)
		{
			return await Task.Run(() =>
			{
				return _base.AddOdbcSource(item);
			});
		}
		public async Task<int> UpdateOdbcSourceAsync(SystemDSN item)
		{
			return await Task.Run(() =>
			{
				return _base.UpdateOdbcSource(item);
			});
		}
		public async Task<int> DeleteOdbcSourceAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.DeleteOdbcSource(itemId);
			});
		}
		public async Task<bool> CheckFileServicesInstallationAsync(int serviceId)
		{
			return await Task.Run(() =>
			{
				return _base.CheckFileServicesInstallation(serviceId);
			});
		}
	}
}
