/*
 * Converts between the enterprise-server and provider models and the web portal's UI types for
 * storage spaces, resource groups, volumes, organizations, routing policies, IP geolocation and
 * users. Most methods are Mapperly partial declarations whose bodies come from the attributes and
 * the matching property names. Where the UI needs more than a property copy, a public wrapper
 * returns null for a null source, calls a private Core mapping, and then fills the derived fields
 * on the object it returns. The calls share no state.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
	[SuppressMessage("ReSharper", "UnusedMethodReturnValue.Global")]
	public static partial class WebMapper
	{
		/// <summary>
		/// A null policy yields null. Otherwise Construct first builds the settings with the two
		/// skillset keys, and then FillUserSettingsTypeCore runs on that same instance.
		/// </summary>
		public static UserSettings? ToUserSettings(SkillsetUpdatePolicyUi? source)
		{
			if (source == null) return null;
			UserSettings ret = Construct(source);
			FillUserSettingsTypeCore(source, ret);
			return ret;
		}

		private static UserSettings Construct(SkillsetUpdatePolicyUi src)
		{
			// The peer list is joined with commas and no spaces, so ["a","b"] is stored as "a,b"
			// and an empty list as "". The window is formatted with the invariant culture, so 30
			// is stored as "30". A null window is stored as an empty string rather than leaving
			// the key out. The peer collection must not be null, because string.Join throws on a
			// null value.
			UserSettings destination = new()
			{
				[UserSettings.SKILLSET_UPDATE_AUTHORIZER_PEER] = string.Join(',', src.SkillsetUpdateAuthorizerPeer),
				[UserSettings.SKILLSET_UPDATE_REASSESSMENT_WINDOW_DAYS] = src.ReassessmentWindowDays?.ToString(CultureInfo.InvariantCulture) ?? string.Empty
			};
			return destination;
		}

		/// <summary>
		/// NotNullIfNotNull tells callers that a non-null source always gives a non-null result, so
		/// they need no null check after the call.
		/// </summary>
		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageSpaceUi? ToStorageSpaceUi(StorageSpace? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageSpaceLevelUi? ToStorageSpaceLevelUi(StorageSpaceLevel? source);

		// The names differ (GroupId/GroupName against Id/Name): unmapped, the level's groups came through empty.
		[MapProperty(nameof(ResourceGroupInfo.GroupId), nameof(ResourceGroup.Id))]
		[MapProperty(nameof(ResourceGroupInfo.GroupName), nameof(ResourceGroup.Name))]
		[return: NotNullIfNotNull(nameof(source))]
		public static partial ResourceGroup? ToResourceGroup(ResourceGroupInfo? source);

		/// <summary>
		/// This reverses ToResourceGroup and renames Id and Name back to GroupId and GroupName.
		/// Without these attributes, the group info would come back with no id or name.
		/// </summary>
		[MapProperty(nameof(ResourceGroup.Id), nameof(ResourceGroupInfo.GroupId))]
		[MapProperty(nameof(ResourceGroup.Name), nameof(ResourceGroupInfo.GroupName))]
		[return: NotNullIfNotNull(nameof(source))]
		public static partial ResourceGroupInfo? ToResourceGroupInfo(ResourceGroup? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageVolumeUi? ToStorageVolumeUi(StorageVolume? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial VolumeUi? ToVolumeUi(Volume? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageSpaceDirectInfoUi? ToStorageSpaceDirectInfoUi(StorageSpaceDirectInfo? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageTierInfoUi? ToStorageTierInfoUi(StorageTierInfo? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageTiersInfoUi? ToStorageTiersInfoUi(StorageTiersInfo? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial OrganizationUi? ToOrganizationUi(Organization? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial PackageServiceInfoUi? ToPackageServiceInfoUi(PackageServiceInfo? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial StorageSpaceMigrationFolderUi? ToStorageSpaceMigrationFolderUi(SpaceMigrationFolder? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial SpaceMigrationWebsiteUi? ToSpaceMigrationWebsiteUi(SpaceMigrationWebsite? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial ArchiveWizardOrganizationUi? ToArchiveWizardOrganizationUi(TalleRex.EnterpriseServer.Base.HostedSolution.ArchiveWizardOrg? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial AzureMapsTokenUi? ToAzureMapsTokenUi(AzureMapsSasToken? source);

		/// <summary>
		/// Only the wrappers below call this. It copies the plain fields, and ToIpGeolocationDataUi
		/// then sets LocationExists and LocationFullText.
		/// </summary>
		[return: NotNullIfNotNull(nameof(source))]
		private static partial IpGeolocationDataUi? ToIpGeolocationDataUiCore(IpGeolocationDataDbModel? source);

		public static IpGeolocationDataUi? ToIpGeolocationDataUi(IpGeolocationDataDbModel? source)
		{
			if (source == null)
				return null;

			IpGeolocationDataUi ret = ToIpGeolocationDataUiCore(source);

			IpGeolocationDataDbModel s = source;
			IpGeolocationDataUi d = ret;
			// The test reads the source's country. "ZZ", "zz" and an empty or null country all
			// count as no location.
			if (!string.IsNullOrEmpty(s.LocationCountry) && s.LocationCountry.ToLower() != "zz")
			{
				d.LocationExists = true;
			}
			else
			{
				d.LocationExists = false;
			}

			// For a found location the parts are joined as "city, region, country", and blank
			// parts are dropped. For example, city "Paris", an empty region and country "FR" give
			// "Paris, FR". For no location, the text is the localized "NotAvailable" string.
			if (d.LocationExists)
			{
				// valid data
				var sbLocation = new StringBuilder();
				if (!string.IsNullOrWhiteSpace(d.LocationCity))
				{
					sbLocation.Append(d.LocationCity);
					sbLocation.Append(", ");
				}
				if (!string.IsNullOrWhiteSpace(d.LocationRegion))
				{
					sbLocation.Append(d.LocationRegion);
					sbLocation.Append(", ");
				}
				if (!string.IsNullOrWhiteSpace(d.LocationCountry))
				{
					sbLocation.Append(d.LocationCountry);
				}
				d.LocationFullText = sbLocation.ToString();
			}
			else
			{
				// no valid data
				d.LocationFullText = LocalizationHelper.Localize(typeof(WebMapper), "NotAvailable");
			}

			return ret;
		}

		[return: NotNullIfNotNull(nameof(source))]
		public static partial TicketBoardRoutingPolicyUi? ToTicketBoardRoutingPolicyUi(TicketBoardRoutingPolicy? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial TicketBoardRoutingPolicy? ToTicketBoardRoutingPolicy(TicketBoardRoutingPolicyUi? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial RoutingRuleUi? ToRoutingRuleUi(RoutingRule? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial RoutingRule? ToRoutingRule(RoutingRuleUi? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial PasswordPolicy? ToPasswordPolicy(UserPasswordPolicy? source);

		/// <summary>
		/// Enum mappings take and return plain values, so they have no null case. The roles go by
		/// value: the customer role is UserRole.User and UserRoleUi.Customer.
		/// </summary>
		[MapEnum(EnumMappingStrategy.ByValue)]
		public static partial UserRoleUi ToUserRoleUi(UserRole source);
		/// <summary>
		/// There is no strategy attribute on the status mappings, so Mapperly's default enum
		/// strategy applies to them.
		/// </summary>
		[MapEnum(EnumMappingStrategy.ByValue)]
		public static partial UserRole ToUserRole(UserRoleUi source);
		public static partial UserStatusUi ToUserStatusUi(UserStatus source);

		public static partial UserStatus ToUserStatus(UserStatusUi source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial UserUi? ToUserUi(UserInfo? source);

		/// <summary>
		/// Only ToUserTableRow calls this. It copies the plain fields, and the wrapper then sets
		/// FullName.
		/// </summary>
		[return: NotNullIfNotNull(nameof(source))]
		private static partial UserTableRow? ToUserTableRowCore(UserInfo? source);

		public static UserTableRow? ToUserTableRow(UserInfo? source)
		{
			if (source == null) return null;
			UserTableRow ret = ToUserTableRowCore(source);
			{
				UserInfo src = source;
				// The char concatenation turns a null name into an empty string before Trim. For
				// example, FirstName "Ann" with LastName null gives "Ann", and two null names give
				// "".
				ret.FullName = Safe(() => (src.FirstName + ' ' + src.LastName).Trim());
			}
			return ret;
		}

		[return: NotNullIfNotNull(nameof(source))]
		public static partial UserPermissionUi? ToUserPermissionUi(UserPermission? source);

		[return: NotNullIfNotNull(nameof(source))]
		public static partial UserPermission? ToUserPermission(UserPermissionUi? source);
	}
}
