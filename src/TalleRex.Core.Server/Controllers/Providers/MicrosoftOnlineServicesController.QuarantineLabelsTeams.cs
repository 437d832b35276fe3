/*
 * Forwards several groups of calls to Provider, one action per provider call: Exchange Online
 * quarantine and allow/block list calls, Entra group queries and membership changes, sensitivity
 * labels, Teams and channel documents, and Teams telephony setup. Arguments pass through
 * unchanged, and so do results. The exception is that the quarantine-policy and allow/block list
 * sequences are copied into arrays. Exchange actions take ExchangeOnlineCredentials, the Entra,
 * label and Teams document actions take OrganizationO365Settings, and telephony actions take only
 * a tenant id. Async actions await the provider task, so its value or its exception reaches the
 * caller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.Core.Server.Controllers.Providers
{
	public partial class MicrosoftOnlineServicesController : ApiControllerBase
	{
		[HttpPost]
		public ExchangeOnlineQuarantineMessage GetQuarantineMessageByIdentity(
			ExchangeOnlineCredentials credentials,
			string identity) => Provider.GetQuarantineMessageByIdentity(credentials, identity);

		/// <summary>
		/// With the null-conditional ToArray, a null from the provider stays null. Any other
		/// sequence is enumerated here, so three provider policies become a three-element array,
		/// and any deferred work in the sequence runs inside this action.
		/// </summary>
		[HttpPost]
		public ExchangeOnlineQuarantinePolicy[] GetQuarantinePolicies(ExchangeOnlineCredentials credentials) =>
			Provider.GetQuarantinePolicies(credentials)?.ToArray();

		[HttpPost]
		public void ReleaseQuarantineMessage(
			ExchangeOnlineCredentials credentials,
			ReleaseQuarantineMessageRequest request) => Provider.ReleaseQuarantineMessage(credentials, request);

		[HttpPost]
		public void DeleteQuarantineMessage(
			ExchangeOnlineCredentials credentials,
			DeleteQuarantineMessageRequest request) => Provider.DeleteQuarantineMessage(credentials, request);

		/// <summary>
		/// listType and entry are passed through as strings with no validation here, and the result
		/// is copied to an array the same way as in GetQuarantinePolicies, with null staying null.
		/// </summary>
		[HttpPost]
		public ExchangeOnlineTenantAllowBlockListItem[] GetTenantAllowBlockListItems(
			ExchangeOnlineCredentials credentials,
			string listType,
			string entry) => Provider.GetTenantAllowBlockListItems(credentials, listType, entry)?.ToArray();

		/// <summary>
		/// The provider's items come back as an array, or as null when the provider returns null.
		/// </summary>
		[HttpPost]
		public ExchangeOnlineTenantAllowBlockListItem[] NewTenantAllowBlockListItems(
			ExchangeOnlineCredentials credentials,
			NewTenantAllowBlockListItemRequest request) => Provider.NewTenantAllowBlockListItems(credentials, request)?.ToArray();

		/// <summary>
		/// The action returns nothing, so the caller learns of a failure only through an exception
		/// raised by the provider.
		/// </summary>
		[HttpPost]
		public void RemoveTenantAllowBlockListItems(
			ExchangeOnlineCredentials credentials,
			RemoveTenantAllowBlockListItemRequest request) => Provider.RemoveTenantAllowBlockListItems(credentials, request);


		/// <summary>
		/// Unlike the quarantine actions, the Entra actions return the provider's arrays and
		/// objects directly, with no copy and no null conversion.
		/// </summary>
		[HttpPost]
		public EntraGroupInfo[] GetEntraSecurityGroupsForAccess(OrganizationO365Settings settings)
			=> Provider.GetEntraSecurityGroupsForAccess(settings);

		[HttpPost]
		public EntraGroupInfo GetEntraGroupInfo(OrganizationO365Settings settings, string groupId)
			=> Provider.GetEntraGroupInfo(settings, groupId);

		[HttpPost]
		public EntraGroupMember[] GetEntraGroupDirectMembers(OrganizationO365Settings settings, string groupId)
			=> Provider.GetEntraGroupDirectMembers(settings, groupId);

		/// <summary>
		/// Add and Remove take the same arguments and return the same EntraGroupMembershipChange
		/// type, so a caller can treat both outcomes alike.
		/// </summary>
		[HttpPost]
		public EntraGroupMembershipChange AddEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
			=> Provider.AddEntraGroupMember(settings, groupId, memberId);

		[HttpPost]
		public EntraGroupMembershipChange RemoveEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
			=> Provider.RemoveEntraGroupMember(settings, groupId, memberId);

		#region Entra ID Sensitivity Labels

		/// <summary>
		/// Lists sensitivity labels published in the tenant.
		/// </summary>
		[HttpPost]
		public TenantSensitivityLabel[] GetTenantSensitivityLabels(OrganizationO365Settings settings)
			=> Provider.GetTenantSensitivityLabels(settings);

		/// <summary>
		/// Ensures default BRILALIN sensitivity labels exist in a tenant and publishes them with a policy.
		/// </summary>
		[HttpPost]
		public SensitivityLabelDeploymentResult DeployDefaultSensitivityLabels(
			OrganizationO365Settings settings,
			string tenantDomain,
			SensitivityLabelDefinition[] labels,
			string policyName)
			=> Provider.DeployDefaultSensitivityLabels(settings, tenantDomain, labels, policyName);

		/// <summary>
		/// Checks whether a tenant has required default sensitivity labels and publishing policy.
		/// </summary>
		[HttpPost]
		public SensitivityLabelComplianceStatus CheckSensitivityLabelCompliance(
			OrganizationO365Settings settings,
			string[] expectedLabelNames)
			=> Provider.CheckSensitivityLabelCompliance(settings, expectedLabelNames);

		#endregion

		#region Teams And Documents

		/// <summary>
		/// The action awaits the provider task and returns its TeamChannelSettings unchanged. If
		/// that task faults, its exception is rethrown here.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelSettings> AttachTeam(
			OrganizationO365Settings settings,
			string teamId,
			DocumentsPolicy documentsPolicy,
			string[] teamOwnerUserPrincipalNames)
		{
			var o = await Provider.AttachTeam(settings, teamId, documentsPolicy, teamOwnerUserPrincipalNames);
			return o;
		}

		/// <summary>
		/// The provider's list of owner results is returned as is. An empty
		/// teamOwnerUserPrincipalNames array is passed on rather than rejected here.
		/// </summary>
		[HttpPost]
		public async Task<List<TeamOwnerActionResult>> SyncTeamOwners(
			OrganizationO365Settings settings,
			string teamId,
			string[] teamOwnerUserPrincipalNames)
		{
			var o = await Provider.SyncTeamOwners(settings, teamId, teamOwnerUserPrincipalNames);
			return o;
		}

		/// <summary>
		/// The tuple carries a group id together with the owner results. Its BaseGroupId has the
		/// same type and name as the baseGroupId parameter of CreateTeamAndChannel.
		/// </summary>
		[HttpPost]
		public async Task<(string BaseGroupId, List<TeamOwnerActionResult> OwnerResults)> CreateTeamBaseGroup(
			OrganizationO365Settings settings,
			string teamBaseName,
			DocumentsPolicy documentsPolicy,
			string[] teamOwnerUserPrincipalNames)
		{
			var o = await Provider.CreateTeamBaseGroup(settings, teamBaseName, documentsPolicy, teamOwnerUserPrincipalNames);
			return o;
		}

		[HttpPost]
		public async Task HideGroupFromAddressLists(OrganizationO365Settings settings, string groupId)
		{
			await Provider.HideGroupFromAddressLists(settings, groupId);
		}

		[HttpPost]
		public async Task<TeamChannelSettings> CreateTeamAndChannel(
			OrganizationO365Settings settings,
			string baseGroupId,
			string channelDisplayName)
		{
			var o = await Provider.CreateTeamAndChannel(settings, baseGroupId, channelDisplayName);
			return o;
		}

		/// <summary>
		/// The tree variant starts from rootFolderId, while GetTeamsChannelDocuments takes a single
		/// folderId. Both pass driveId through unchanged.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsTree(
			OrganizationO365Settings settings,
			string driveId,
			string rootFolderId)
		{
			var o = await Provider.GetTeamsChannelDocumentsTree(settings, driveId, rootFolderId);
			return o;
		}

		[HttpPost]
		public async Task<TeamChannelDocument[]> GetTeamsChannelDocuments(
			OrganizationO365Settings settings,
			string driveId,
			string folderId)
		{
			var o = await Provider.GetTeamsChannelDocuments(settings, driveId, folderId);
			return o;
		}

		/// <summary>
		/// This variant looks items up by a flat id array, and the grouped variant below uses
		/// DriveItemParentGroup entries. Each returns the provider's array unchanged.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByDriveItemIds(
			OrganizationO365Settings settings,
			string driveId,
			string[] driveItemIds)
		{
			var o = await Provider.GetTeamsChannelDocumentsByDriveItemIds(settings, driveId, driveItemIds);
			return o;
		}

		[HttpPost]
		public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByGroupedDriveItemIds(
			OrganizationO365Settings settings,
			string driveId,
			DriveItemParentGroup[] groupedDriveItemIds)
		{
			var o = await Provider.GetTeamsChannelDocumentsByGroupedDriveItemIds(settings, driveId, groupedDriveItemIds);
			return o;
		}

		/// <summary>
		/// This action adds no defaults, so a null filter reaches the provider as null, and paging
		/// is decided entirely by the provider.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(
			OrganizationO365Settings settings,
			string driveId,
			string folderId,
			DocumentsTablePagedFilter filter)
		{
			var o = await Provider.GetTeamsChannelDocumentsTablePaged(settings, driveId, folderId, filter);
			return o;
		}

		/// <summary>
		/// The file content is handed over as one byte[], so the whole file is held in memory for
		/// the duration of the call.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelDocument> UploadTeamsChannelDocument(
			OrganizationO365Settings settings,
			string driveId,
			string folderId,
			string fileName,
			byte[] buffer,
			DriveItemConflictBehavior conflictBehavior)
		{
			var o = await Provider.UploadTeamsChannelDocument(settings, driveId, folderId, fileName, buffer, conflictBehavior);
			return o;
		}

		/// <summary>
		/// The whole file comes back as a byte[], so it is fully buffered in memory before the
		/// response is written.
		/// </summary>
		[HttpPost]
		public async Task<byte[]> DownloadTeamsChannelDocument(
			OrganizationO365Settings settings,
			string driveId,
			string fileId)
		{
			var o = await Provider.DownloadTeamsChannelDocument(settings, driveId, fileId);
			return o;
		}

		[HttpPost]
		public async Task DeleteTeamsChannelDocument(
			OrganizationO365Settings settings,
			string driveId,
			string fileId)
		{
			await Provider.DeleteTeamsChannelDocument(settings, driveId, fileId);
		}

		[HttpPost]
		public async Task<TeamChannelDocument> RenameTeamsChannelDocument(
			OrganizationO365Settings settings,
			string driveId,
			string parentFolderId,
			string fileId,
			string newFileName)
		{
			var o = await Provider.RenameTeamsChannelDocument(settings, driveId, parentFolderId, fileId, newFileName);
			return o;
		}

		/// <summary>
		/// CreateFolder and GetFolder take identical arguments, so a folder can be looked up by the
		/// same parentFolderId and folderName it was created with.
		/// </summary>
		[HttpPost]
		public async Task<TeamChannelDocument> CreateFolder(
			OrganizationO365Settings settings,
			string driveId,
			string parentFolderId,
			string folderName)
		{
			var o = await Provider.CreateFolder(settings, driveId, parentFolderId, folderName);
			return o;
		}

		[HttpPost]
		public async Task<TeamChannelDocument> GetFolder(
			OrganizationO365Settings settings,
			string driveId,
			string parentFolderId,
			string folderName)
		{
			var o = await Provider.GetFolder(settings, driveId, parentFolderId, folderName);
			return o;
		}

		#endregion

		#region Teams Telephony (S4B Online)

		/// <summary>
		/// The telephony actions identify the tenant only by tenantId and carry no settings or
		/// credentials. Each returns the provider's value unchanged.
		/// </summary>
		[HttpPost]
		public TeamsTenantVoicePolicySnapshot GetTeamsTenantVoicePolicySnapshot(string tenantId)
			=> Provider.GetTeamsTenantVoicePolicySnapshot(tenantId);

		/// <summary>
		/// The sbcDomain given here is the same kind of value that CreateTeamsVoiceRoute takes.
		/// </summary>
		[HttpPost]
		public TeamsPstnGatewayInfo CreateTeamsPstnGateway(string tenantId, string sbcDomain)
			=> Provider.CreateTeamsPstnGateway(tenantId, sbcDomain);

		[HttpPost]
		public void EnsureTeamsPstnUsageUnrestricted(string tenantId)
			=> Provider.EnsureTeamsPstnUsageUnrestricted(tenantId);

		/// <summary>
		/// minDigits is forwarded as given, with no range check here.
		/// </summary>
		[HttpPost]
		public TeamsOnlineVoiceRouteInfo CreateTeamsVoiceRoute(
			string tenantId, string identity, string sbcDomain, int minDigits)
			=> Provider.CreateTeamsVoiceRoute(tenantId, identity, sbcDomain, minDigits);

		/// <summary>
		/// identity is forwarded unchanged, and nothing here ties it to the identity given to
		/// CreateTeamsVoiceRoute.
		/// </summary>
		[HttpPost]
		public TeamsOnlineVoiceRoutingPolicyInfo CreateTeamsVoiceRoutingPolicy(
			string tenantId, string identity)
			=> Provider.CreateTeamsVoiceRoutingPolicy(tenantId, identity);

		#endregion
	}
}
