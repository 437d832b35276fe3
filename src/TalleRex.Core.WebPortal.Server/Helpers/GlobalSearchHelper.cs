/*
 * Turns a global-search result into a portal URL. GetTextSearchItemAddress first compares
 * FullType, ignoring case, against the account-home, account-peer, device, Microsoft 365 group and
 * online dynamic distribution list kinds, and each match builds its own URL. Otherwise it looks up
 * ColumnType in the static handler table and calls the matching private builder, falling back to
 * the space home page. Every builder calls Url.UrlInfo.BuildUrl with a Control page, then three
 * nullable ids in fixed positions (user, package, item, as the builders' locals name them), and
 * optionally a QueryParams set. The class keeps no mutable state, and the table is built once when
 * the type initialises.
 */
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using StringHelper = TalleRex.Core.WebPortal.Shared.Helpers.StringHelper;
using Url = TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Server.Helpers
{
	public static class GlobalSearchHelper
	{
		private const string FULL_TYPE_DEVICES = "Device";

		private const string TYPE_WEBSITE = "WebSite";

		private const string TYPE_DOMAIN = "Domain";

		private const string TYPE_ORGANIZATION = "Organization";

		private const string TYPE_EXCHANGEACCOUNT = "ExchangeAccount";

		private const string TYPE_RDSCOLLECTION = "RDSCollection";

		private const string TYPE_FOLDER = "WebDAVFolder";

		private const string TYPE_SHAREPOINT = "SharePointSiteCollection";

		private const string TYPE_SHAREPOINTENTERPRISE = "SharePointEnterpriseSiteCollection";

		private const string TYPE_LOCATION = "Location";

		private const string TYPE_MAIL_ACCOUNT = "MailAccount";

		private const string TYPE_MYSQL_USER = "MySqlUser";

		private const string TYPE_MYSQL_DATABASE = "MySqlDatabase";

		private const string TYPE_MYSQL_LINUX_USER = "MySqlLinuxUser";

		private const string TYPE_MYSQL_LINUX_DATABASE = "MySqlLinuxDatabase";

		private const string TYPE_MSSQLSERVER_USER = "MsSqlServerUser";

		private const string TYPE_MSSQLSERVER_DATABASE = "MsSqlServerDatabase";

		/// <summary>
		/// FullType values tested before the ColumnType table is consulted, exposed as get-only
		/// properties and compared ignoring case.
		/// </summary>
		public static string FULL_TYPE_ACCOUNTHOME => "AccountHome";

		public static string FULL_TYPE_ACCOUNTPEER => "AccountPeer";

		public static string FULL_TYPE_MS365GROUP => "Microsoft365Group";

		public static string FULL_TYPE_ONLINEDYNAMICDISTRIBUTIONLIST => "OnlineDynamicDistributionList";

		/// <summary>
		/// Maps a ColumnType to its URL builder. It uses the default comparer, so unlike the
		/// FullType checks the lookup is case-sensitive: "website" misses and falls back to the
		/// space home page. The two Linux SQL Server keys reuse the non-Linux database and user
		/// builders. The initializer calls Add, so a duplicate key would throw during type
		/// initialisation and make every member of the class unusable.
		/// </summary>
		private static readonly Dictionary<string, Func<TextSearchItem, string>> ColumnTypeToAddressHelper = new Dictionary<string, Func<TextSearchItem, string>> { { "WebSite", GetWebSitesAddress }, { "Domain", GetDomainsAddress }, { "Organization", GetOrganizationHomeAddress }, { "ExchangeAccount", BuildAddressForExchangeAccountType }, { "RDSCollection", GetRdsEditCollectionAddress }, { "WebDAVFolder", GetEnterpriseStorageFolderSettingsAddress }, { "SharePointSiteCollection", GetSharePointEditSiteCollectionAddress }, { "SharePointEnterpriseSiteCollection", GetSharePointEnterpriseEditSiteCollectionAddress }, { "Location", GetLocationsDetailsAddress }, { "MailAccount", GetMailAccountAddress }, { "MySqlUser", GetMySqlUserAddress }, { "MySqlLinuxUser", GetMySqlLinuxUserAddress }, { "MySqlDatabase", GetMySqlDatabaseAddress }, { "MySqlLinuxDatabase", GetMySqlLinuxDatabaseAddress }, { "MsSqlServerDatabase", GetMsSqlServerDatabasesAddress }, { "MsSqlServerLinuxDatabase", GetMsSqlServerDatabasesAddress }, { "MsSqlServerUser", GetMsSqlServerUserAddress }, { "MsSqlServerLinuxUser", GetMsSqlServerUserAddress } };

		/// <summary>
		/// The FullType checks run before the table lookup, so an item whose FullType is "Device"
		/// gets the device page whatever its ColumnType holds. Only a null item is rejected up
		/// front.
		/// </summary>
		public static string GetTextSearchItemAddress(TextSearchItem item, int effectiveUserId)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, FULL_TYPE_ACCOUNTHOME))
			{
				Control control = Control.Home_Index;
				int? userId = item.UserId;
				int? num = null;
				int? num2 = null;
				// Account home page for the found item's own user: UserId goes in the user
				// position and the package and item positions stay null.
				return Url.UrlInfo.BuildUrl(control, userId, num2, num);
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, FULL_TYPE_ACCOUNTPEER))
			{
				Control control2 = Control.UserPeers_Edit;
				int? num = effectiveUserId;
				QueryParams queryParams = new QueryParams();
				Dictionary<QueryParam, string> dictionary = queryParams;
				int? num2 = item.UserId;
				dictionary.Add(QueryParam.PeerId, num2.ToString());
				QueryParams urlParams = queryParams;
				num2 = null;
				int? num3 = num2;
				num2 = null;
				return Url.UrlInfo.BuildUrl(control2, num, num3, num2, urlParams);
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, FULL_TYPE_DEVICES))
			{
				Control control3 = Control.SpaceExchangeServer_DeviceDetails;
				int? num2 = null;
				int? num = num2;
				int? packageId = item.PackageId;
				int? itemId = item.ItemId;
				QueryParams queryParams = new QueryParams();
				// The DeviceId query value is formatted from AccountId, where null formats as "",
				// and the AccountId value comes from ColumnType, with null replaced by "".
				queryParams.Add(QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, $"{item.AccountId}");
				queryParams.Add(QueryParam.SpaceExchangeServer_DeviceDetails_AccountId, item.ColumnType ?? "");
				return Url.UrlInfo.BuildUrl(control3, num, packageId, itemId, queryParams);
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, FULL_TYPE_MS365GROUP))
			{
				Control control4 = Control.SpaceExchangeServer_Microsoft365_Group_Edit;
				int? num = null;
				int? num2 = num;
				num = null;
				int? num3 = num;
				int? itemId2 = item.ItemId;
				QueryParams queryParams = new QueryParams();
				// The group is identified by ColumnType passed as the Id parameter, and only the
				// item position is filled.
				queryParams.Add(QueryParam.Id, item.ColumnType);
				return Url.UrlInfo.BuildUrl(control4, num2, num3, itemId2, queryParams);
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, FULL_TYPE_ONLINEDYNAMICDISTRIBUTIONLIST))
			{
				Control control5 = Control.SpaceExchangeServer_EoDynamicDistributionListsEdit;
				int? packageId2 = item.PackageId;
				int? itemId3 = item.ItemId;
				QueryParams queryParams = new QueryParams();
				queryParams.Add(QueryParam.Id, item.ColumnType);
				QueryParams urlParams2 = queryParams;
				// Same shape as the group page, but the package id is passed as well.
				return Url.UrlInfo.BuildUrl(control5, null, packageId2, itemId3, urlParams2);
			}
			// A null ColumnType becomes the empty key, which has no entry, so it reaches the
			// fallback instead of making TryGetValue throw on a null key.
			string key = item.ColumnType ?? string.Empty;
			Func<TextSearchItem, string> value;
			return ColumnTypeToAddressHelper.TryGetValue(key, out value) ? value(item) : GetSpaceHomeIndexAddress(item);
		}

		/// <summary>
		/// Fallback for any ColumnType missing from the table: the space home page, keyed only by
		/// package id.
		/// </summary>
		private static string GetSpaceHomeIndexAddress(TextSearchItem item)
		{
			return Url.UrlInfo.BuildUrl(Control.SpaceHome_Index, null, item.PackageId);
		}

		private static string GetLocationsDetailsAddress(TextSearchItem item)
		{
			Control control = Control.SpaceExchangeServer_LocationsDetails;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			int? itemId = item.ItemId;
			QueryParams queryParams = new QueryParams();
			// The location's account is passed as a query value formatted from AccountId; a null
			// value formats as "".
			queryParams.Add(QueryParam.SpaceExchangeServer_LocationsDetails_AccountId, $"{item.AccountId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, itemId, queryParams);
		}

		private static string GetSharePointEnterpriseEditSiteCollectionAddress(TextSearchItem item)
		{
			Control control = Control.SpaceExchangeServer_SharepointEnterpriseEditSitecollection;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			int? itemId = item.ItemId;
			QueryParams queryParams = new QueryParams();
			// The site collection id is taken from AccountId, with package and item ids in their
			// usual positions.
			queryParams.Add(QueryParam.SpaceExchangeServer_SharepointEnterpriseEditSitecollection_SiteCollectionId, $"{item.AccountId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, itemId, queryParams);
		}

		private static string GetSharePointEditSiteCollectionAddress(TextSearchItem item)
		{
			Control control = Control.SpaceExchangeServer_SharepointEditSitecollection;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			int? itemId = item.ItemId;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId, $"{item.AccountId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, itemId, queryParams);
		}

		private static string GetEnterpriseStorageFolderSettingsAddress(TextSearchItem item)
		{
			Control control = Control.SpaceExchangeServer_EnterpriseStorageFolderSettings;
			int? num = null;
			int? packageId = item.PackageId;
			int? itemId = item.ItemId;
			QueryParams queryParams = new QueryParams();
			// The folder is identified by its TextSearch text rather than a numeric id, and null
			// becomes "".
			queryParams.Add(QueryParam.SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId, item.TextSearch ?? "");
			return Url.UrlInfo.BuildUrl(control, num, packageId, itemId, queryParams);
		}

		private static string GetRdsEditCollectionAddress(TextSearchItem item)
		{
			Control control = Control.SpaceExchangeServer_RdsEditCollection;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			int? itemId = item.ItemId;
			QueryParams queryParams = new QueryParams();
			// The RDS collection id comes from AccountId.
			queryParams.Add(QueryParam.SpaceExchangeServer_RdsEditCollection_CollectionId, $"{item.AccountId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, itemId, queryParams);
		}

		private static string GetOrganizationHomeAddress(TextSearchItem item)
		{
			// The organization page needs only the package and item ids, with no query values.
			return Url.UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationHome, null, item.PackageId, item.ItemId);
		}

		private static string GetDomainsAddress(TextSearchItem item)
		{
			Control control = Control.SpaceDomains_EditItem;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			// Here the item id travels in the query string while the item position is null; ItemId
			// 42 yields "42", and a null ItemId yields "".
			queryParams.Add(QueryParam.SpaceDomains_EditItem_ItemId, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetWebSitesAddress(TextSearchItem item)
		{
			Control control = Control.SpaceWebSites_EditItem;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.SpaceWebSites_EditItem_ItemId, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMailAccountAddress(TextSearchItem item)
		{
			// The mail account, MySQL and SQL Server builders below share one shape: package id in
			// its position, ItemId as the Id query value, and the user and item positions null.
			Control control = Control.SpaceMailAccounts_Edit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMySqlUserAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMySQLUsers_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMySqlLinuxUserAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMySQLLinuxUsers_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMySqlDatabaseAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMySQL_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMySqlLinuxDatabaseAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMySQLLinux_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMsSqlServerUserAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMsSqlServerUsers_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		private static string GetMsSqlServerDatabasesAddress(TextSearchItem item)
		{
			Control control = Control.SpaceMsSqlServer_AddEdit;
			int? num = null;
			int? num2 = num;
			int? packageId = item.PackageId;
			num = null;
			int? num3 = num;
			QueryParams queryParams = new QueryParams();
			queryParams.Add(QueryParam.Id, $"{item.ItemId}");
			return Url.UrlInfo.BuildUrl(control, num2, packageId, num3, queryParams);
		}

		/// <summary>
		/// Chooses the Exchange page from FullType, ignoring case. OnlineDistributionList and
		/// DeletedUser return early with their own parameters and no user id. Mailbox, Contact, the
		/// list and group kinds and PublicFolder only pick a page and then share the common tail.
		/// Any other FullType ends on the edit-user page.
		/// </summary>
		private static string BuildAddressForExchangeAccountType(TextSearchItem item)
		{
			Control control;
			int? num;
			if (StringHelper.EqualsIgnoreCase(item.FullType, "OnlineDistributionList"))
			{
				control = Control.SpaceExchangeServer_EoDlistsGeneralSettings;
				Control control2 = control;
				num = null;
				int? num2 = num;
				int? packageId = item.PackageId;
				int? itemId = item.ItemId;
				QueryParams queryParams = new QueryParams();
				// Online distribution lists are addressed by name, taken from TextSearch, instead
				// of by account id.
				queryParams.Add(QueryParam.SpaceExchangeServer_Name, item.TextSearch ?? "");
				return Url.UrlInfo.BuildUrl(control2, num2, packageId, itemId, queryParams);
			}
			if (StringHelper.EqualsIgnoreCase(item.FullType, "Mailbox"))
			{
				control = Control.SpaceExchangeServer_MailboxSettings;
			}
			else if (StringHelper.EqualsIgnoreCase(item.FullType, "Contact"))
			{
				control = Control.SpaceExchangeServer_ContactSettings;
			}
			else if (StringHelper.EqualsIgnoreCase(item.FullType, "DistributionList"))
			{
				control = Control.SpaceExchangeServer_DlistSettings;
			}
			else if (StringHelper.EqualsIgnoreCase(item.FullType, "SecurityGroup"))
			{
				control = Control.SpaceExchangeServer_SecurGroupSettings;
			}
			else if (StringHelper.EqualsIgnoreCase(item.FullType, "DefaultSecurityGroup"))
			{
				// Default security groups open the same settings page as ordinary security groups.
				control = Control.SpaceExchangeServer_SecurGroupSettings;
			}
			else if (StringHelper.EqualsIgnoreCase(item.FullType, "PublicFolder"))
			{
				control = Control.SpaceExchangeServer_PublicFolderSettings;
			}
			else
			{
				if (StringHelper.EqualsIgnoreCase(item.FullType, "DeletedUser"))
				{
					Control control3 = Control.SpaceExchangeServer_ViewDeletedUser;
					num = item.PackageId;
					int? itemId2 = item.ItemId;
					QueryParams queryParams = new QueryParams();
					queryParams.Add(QueryParam.SpaceExchangeServer_All_AccountId, $"{item.AccountId}");
					QueryParams urlParams = queryParams;
					// Unlike the common tail, the deleted-user page leaves the user position null.
					return Url.UrlInfo.BuildUrl(control3, null, num, itemId2, urlParams);
				}
				control = Control.SpaceExchangeServer_EditUser;
			}
			// Common tail: passes UserId, PackageId and ItemId positionally, plus AccountId as the
			// account query value.
			Control control4 = control;
			num = item.UserId;
			int? packageId2 = item.PackageId;
			int? itemId3 = item.ItemId;
			QueryParams queryParams2 = new QueryParams();
			queryParams2.Add(QueryParam.SpaceExchangeServer_All_AccountId, $"{item.AccountId}");
			return Url.UrlInfo.BuildUrl(control4, num, packageId2, itemId3, queryParams2);
		}
	}
}
