/*
 * Client wrappers that forward OneDrive, SharePoint and service-health operations to a server as
 * POST requests and hand back the decoded result. Each method builds a relative URI with
 * EnviromentHelper.GetUri and posts a body. That body is either the settings object alone or an
 * anonymous object bundling the arguments. If response.IsSuccess is false the method throws the
 * exception from response.GetException; otherwise it returns response.Data, so callers never
 * receive partial data from a failed call. Most operations come as a pair: the synchronous method
 * blocks on the same request through AsyncHelpers.RunSync, and the Async method awaits it. These
 * members keep no state of their own, so the calls can be made in any order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
	/// <summary>
	/// Posts the settings object itself as the body rather than wrapping it, and the response data
	/// is decoded as a ServiceHealth array. Only an asynchronous form exists here.
	/// </summary>
	public async Task<ServiceHealth[]> GetHealthOverviewsAsync(OrganizationO365Settings o365Settings)
	{
		var response = await SendPostRequestAsync<ServiceHealth[], object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetHealthOverviews"),
			o365Settings);

		// This check-and-throw step is repeated in every method below: a failed response surfaces
		// as an exception rather than a null or default result.
		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// No data comes back, so the non-generic SendPostRequestAsync overload is used and only the
	/// success flag is inspected.
	/// </summary>
	public void RemoveOneDriveSharedLinks(OrganizationO365Settings o365Settings, string userPrincipalName)
	{
		// RunSync blocks the calling thread until the asynchronous post finishes. Callers that are
		// already asynchronous should use RemoveOneDriveSharedLinksAsync instead.
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOneDriveSharedLinks"),
				new
				{
					o365Settings,
					userPrincipalName
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// Awaiting counterpart of RemoveOneDriveSharedLinks; it posts the same endpoint with the same
	/// body shape.
	/// </summary>
	public async Task RemoveOneDriveSharedLinksAsync(OrganizationO365Settings o365Settings, string userPrincipalName)
	{
		var response = await SendPostRequestAsync(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOneDriveSharedLinks"),
			new
			{
				o365Settings,
				userPrincipalName
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// All principal names travel in a single request as one array, and the server's reply comes
	/// back as one O365OneDriveInfo array.
	/// </summary>
	public O365OneDriveInfo[] GetO365OneDrivesInfo(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<O365OneDriveInfo[], object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OneDrivesInfo"),
				new
				{
					o365Settings,
					usersPrincipalNames
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetO365OneDrivesInfo, with an identical endpoint and body.
	/// </summary>
	public async Task<O365OneDriveInfo[]> GetO365OneDrivesInfoAsync(OrganizationO365Settings o365Settings,
		string[] usersPrincipalNames)
	{
		var response = await SendPostRequestAsync<O365OneDriveInfo[], object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365OneDrivesInfo"),
			new
			{
				o365Settings,
				usersPrincipalNames
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Sends three values: the settings, the user whose OneDrive is affected and the principal name
	/// of the new owner. The result is only success or an exception.
	/// </summary>
	public void SetOneDriveNewOwner(OrganizationO365Settings o365Settings, string userPrincipalName, string newOwnerPrincipalName)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOneDriveNewOwner"),
				new
				{
					o365Settings,
					userPrincipalName,
					newOwnerPrincipalName
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// Awaiting counterpart of SetOneDriveNewOwner.
	/// </summary>
	public async Task SetOneDriveNewOwnerAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string newOwnerPrincipalName)
	{
		var response = await SendPostRequestAsync(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOneDriveNewOwner"),
			new
			{
				o365Settings,
				userPrincipalName,
				newOwnerPrincipalName
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// The parameter here is called settings, so the posted property is named settings rather than
	/// o365Settings as in the neighbouring methods. Keep that name unless the receiving side
	/// changes too.
	/// </summary>
	public SiteUser[] GetSiteCollectionAdmins(OrganizationO365Settings settings, string userPrincipalName)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<SiteUser[], object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteCollectionAdmins"),
				new
				{
					settings,
					userPrincipalName
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}
	
	/// <summary>
	/// Awaiting counterpart of GetSiteCollectionAdmins; it keeps the same settings property name in
	/// the body.
	/// </summary>
	public async Task<SiteUser[]> GetSiteCollectionAdminsAsync(OrganizationO365Settings settings, string userPrincipalName)
	{
		var response = await SendPostRequestAsync<SiteUser[], object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteCollectionAdmins"),
			new
			{
				settings,
				userPrincipalName
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Mirrors SetOneDriveNewOwner in shape, but the third value is posted as ownerPrincipalName to
	/// a different endpoint.
	/// </summary>
	public void RemoveOneDriveOwner(OrganizationO365Settings o365Settings, string userPrincipalName, string ownerPrincipalName)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOneDriveOwner"),
				new
				{
					o365Settings,
					userPrincipalName,
					ownerPrincipalName
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// Awaiting counterpart of RemoveOneDriveOwner.
	/// </summary>
	public async Task RemoveOneDriveOwnerAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string ownerPrincipalName)
	{
		var response = await SendPostRequestAsync(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveOneDriveOwner"),
			new
			{
				o365Settings,
				userPrincipalName,
				ownerPrincipalName
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// Like GetHealthOverviewsAsync, this posts the bare settings object. It decodes the data as an
	/// int, which would be 0 if the data were absent.
	/// </summary>
	public int GetSharePointOneDriveRetentionDays(OrganizationO365Settings o365Settings)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<int, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOneDriveRetentionDays"),
				o365Settings));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetSharePointOneDriveRetentionDays.
	/// </summary>
	public async Task<int> GetSharePointOneDriveRetentionDaysAsync(OrganizationO365Settings o365Settings)
	{
		var response = await SendPostRequestAsync<int, object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOneDriveRetentionDays"),
			o365Settings);

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// The retention value is posted exactly as given. No range or sign check happens on this side,
	/// so a value such as -1 or 0 reaches the server unchanged.
	/// </summary>
	public void SetSharePointOneDriveRetentionDays(OrganizationO365Settings o365Settings, int retentionDays)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/SetSharePointOneDriveRetentionDays"),
				new
				{
					o365Settings,
					retentionDays
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}

	/// <summary>
	/// Awaiting counterpart of SetSharePointOneDriveRetentionDays.
	/// </summary>
	public async Task SetSharePointOneDriveRetentionDaysAsync(OrganizationO365Settings o365Settings, int retentionDays)
	{
		var response = await SendPostRequestAsync(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/SetSharePointOneDriveRetentionDays"),
			new
			{
				o365Settings,
				retentionDays
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}
	}


	/// <summary>
	/// The site is identified by the siteUrl string posted next to the settings, and the reply is
	/// decoded as a SiteList array.
	/// </summary>
	public SiteList[] GetSiteContexts(OrganizationO365Settings o365Settings, string siteUrl)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<SiteList[], object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteContexts"),
				new
				{
					o365Settings,
					siteUrl
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetSiteContexts.
	/// </summary>
	public async Task<SiteList[]> GetSiteContextsAsync(OrganizationO365Settings o365Settings, string siteUrl)
	{
		var response = await SendPostRequestAsync<SiteList[], object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteContexts"),
			new
			{
				o365Settings,
				siteUrl
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// The list is identified by a site URL plus a Guid posted under the property name id. The data
	/// comes back as a plain string.
	/// </summary>
	public string GetSharePointListNameById(OrganizationO365Settings o365Settings, string siteUrl, Guid id)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<string, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointListNameById"),
				new
				{
					o365Settings,
					siteUrl,
					id
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetSharePointListNameById.
	/// </summary>
	public async Task<string> GetSharePointListNameByIdAsync(OrganizationO365Settings o365Settings, string siteUrl, Guid id)
	{
		var response = await SendPostRequestAsync<string, object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointListNameById"),
			new
			{
				o365Settings,
				siteUrl,
				id
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Besides the site and list id, the body carries the user under the short property name upn.
	/// </summary>
	public ListUserMappedDrive GetSharePointListUserMappedDrive(OrganizationO365Settings o365Settings, string upn, string siteUrl, Guid id)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<ListUserMappedDrive, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointListUserMappedDrive"),
				new
				{
					o365Settings,
					upn,
					siteUrl,
					id
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetSharePointListUserMappedDrive.
	/// </summary>
	public async Task<ListUserMappedDrive> GetSharePointListUserMappedDriveAsync(OrganizationO365Settings o365Settings, string upn, string siteUrl, Guid id)
	{
		var response = await SendPostRequestAsync<ListUserMappedDrive, object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointListUserMappedDrive"),
			new
			{
				o365Settings,
				upn,
				siteUrl,
				id
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Selects the list by name, posted as listName, and sends all accounts in one request. The
	/// permissions array arrives inside an ExternalLogResult wrapper, which is returned as
	/// received.
	/// </summary>
	public ExternalLogResult<LibraryUserPermission[]> GetListUserPermissions(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, string listName)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<ExternalLogResult<LibraryUserPermission[]>, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListUserPermissions"),
				new
				{
					o365Settings,
					siteUrl,
					accounts,
					listName
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetListUserPermissions.
	/// </summary>
	public async Task<ExternalLogResult<LibraryUserPermission[]>> GetListUserPermissionsAsync(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, string listName)
	{
		var response = await SendPostRequestAsync<ExternalLogResult<LibraryUserPermission[]>, object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListUserPermissions"),
			new
			{
				o365Settings,
				siteUrl,
				accounts,
				listName
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Same result shape as GetListUserPermissions, but the list is chosen by its Guid, posted as
	/// listId, and the request goes to a separate endpoint.
	/// </summary>
	public ExternalLogResult<LibraryUserPermission[]> GetListUserPermissionsById(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, Guid listId)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<ExternalLogResult<LibraryUserPermission[]>, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListUserPermissionsById"),
				new
				{
					o365Settings,
					siteUrl,
					accounts,
					listId
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Awaiting counterpart of GetListUserPermissionsById.
	/// </summary>
	public async Task<ExternalLogResult<LibraryUserPermission[]>> GetListUserPermissionsByIdAsync(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, Guid listId)
	{
		var response = await SendPostRequestAsync<ExternalLogResult<LibraryUserPermission[]>, object>(
			EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListUserPermissionsById"),
			new
			{
				o365Settings,
				siteUrl,
				accounts,
				listId
			});

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}

	/// <summary>
	/// Narrows the by-id lookup to a single account, posted as account, and returns a single
	/// LibraryUserPermission inside the wrapper. Only a blocking form exists here.
	/// </summary>
	public ExternalLogResult<LibraryUserPermission> GetListOneUserPermissions(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount account, Guid listId)
	{
		var response = AsyncHelpers.RunSync(() =>
			SendPostRequestAsync<ExternalLogResult<LibraryUserPermission>, object>(
				EnviromentHelper.GetUri("MicrosoftOnlineServices/GetListOneUserPermissions"),
				new
				{
					o365Settings,
					siteUrl,
					account,
					listId
				}));

		if (!response.IsSuccess)
		{
			throw response.GetException();
		}

		return response.Data;
	}
}
