using System;
using System.Threading.Tasks;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.Security;

/// <summary>
/// Checks, before a token is issued for a device, that an organization id resolved from client input is an
/// organization, and binds it to the device: a device already registered in another organization fails the check.
/// A device not registered anywhere yet passes (the callers then register it in that organization).
/// </summary>
public static class OrganizationItemGuard
{
	public static async Task<bool> IsOrganizationAsync(IProxyProvider proxies, int orgItemId, string caller, Guid deviceGuid)
	{
		if (orgItemId <= 0)
		{
			Log.WriteWarning($"{caller}: item {orgItemId} is not an organization");
			return false;
		}

		if (!await proxies.WindowsAgent.IsOrganizationItemAsync(orgItemId, caller, deviceGuid))
		{
			Log.WriteWarning($"{caller}: item {orgItemId} is not an organization");
			return false;
		}

		var deviceOrgItemId = await proxies.WindowsAgent.GetDeviceOrgItemIdAsync(deviceGuid);
		if (deviceOrgItemId is > 0 && deviceOrgItemId.Value != orgItemId)
		{
			Log.WriteWarning($"{caller}: device {deviceGuid} belongs to organization {deviceOrgItemId.Value}, not {orgItemId}");
			return false;
		}

		return true;
	}
}
