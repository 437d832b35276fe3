/*
 * Serves the web portal's distribution list screens by turning UI models into calls on the
 * Exchange server and organization proxies, then mapping the replies back with WebMapper. Most
 * methods take an organization item id and the list's account id and forward them to a single
 * proxy call. Integer results that may hold error codes go through ApiExceptionHelper, which turns
 * them into exceptions. Package quotas read through PackageContextService decide whether
 * journaling and security groups are handled. Updates to email addresses and group membership
 * first read the current state, then send only the differences.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Base.Access;
using DistributionGroups = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class ExchangeDistributionListService : IScopedService
{
	/// <summary>
	/// Apart from these three injected collaborators the class keeps no state, so every call reads
	/// fresh data through the proxies.
	/// </summary>
	private readonly IProxyProvider _proxyProvider;
	private readonly AuthorizedUserProvider _authorizedUser;
	private readonly PackageContextService _packageContext;

	public ExchangeDistributionListService(
		IProxyProvider proxyProvider,
		AuthorizedUserProvider authorizedUser,
		PackageContextService packageContext)
	{
		_proxyProvider = proxyProvider;
		_authorizedUser = authorizedUser;
		_packageContext = packageContext;
	}

	/// <summary>
	/// The page number becomes a row offset: PageIndex 2 with PageSize 25 gives startRow 50, so
	/// rows 50 to 74 are asked for. The account type enum is sent as its numeric value in
	/// invariant-culture text, and a null OrderBy passes a null sort column.
	/// </summary>
	public async Task<TablePagedDataUi<DistributionListRow>> GetDistributionListsPaged(DistributionListTableFilter filter)
	{
		var result = await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(
			itemId: filter.OrgItemId,
			accountTypes: ((int)filter.AccountType).ToString(CultureInfo.InvariantCulture),
			filterColumn: filter.FilterColumn,
			filterValue: filter.FilterValue,
			sortColumn: filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture),
			startRow: filter.PageIndex * filter.PageSize,
			maximumRows: filter.PageSize,
			archiving: false,
			organizationLocationId: filter.Location,
			false);

		return new TablePagedDataUi<DistributionListRow>
		{
			Total = result.RecordsCount,
			Data = result.PageItems.ToArray(WebMapper.ToDistributionListRow)
		};
	}

	/// <summary>
	/// The signed-in user's id is recorded as the creator of the location change. The proxy's
	/// result is not checked here.
	/// </summary>
	public async Task SetLocation(int[] accountIds, int location, int orgItemId)
	{
		var user = await _authorizedUser.GetUser();

		await _proxyProvider.Organizations.SetLocationForMultipleAccountsBackgroundAsync(
				itemId: orgItemId,
				accountsIds: accountIds,
				locationId: location,
				createdBy: user.UserId
			);
	}

	/// <summary>
	/// Accounts are updated one by one, in order. If a call throws partway, the earlier accounts
	/// keep the new rule. An empty array makes no calls, and no result is checked.
	/// </summary>
	public async Task SetJournaling(int[] accountIds, int orgItemId, int journalingRuleId, JournalingRuleScopeUi? journalingRuleScope)
	{
		foreach (var id in accountIds)
		{
			await _proxyProvider.ExchangeServer.SetExchangeAccountJournalingRuleIdAsync(
					itemId: orgItemId,
					accountId: id,
					newExchangeJournalingRuleId: journalingRuleId,
					scope: WebMapper.MapEnum<JournalingRuleScope>(journalingRuleScope)
				);
		}
	}

	/// <summary>
	/// The full general settings are loaded only to return their Notes text.
	/// </summary>
	public async Task<string> GetDistributionGroupNotes(int orgItemId, int accountId)
	{
		var list = await _proxyProvider.ExchangeServer.GetDistributionListGeneralSettingsAsync(orgItemId, accountId);

		return list.Notes;
	}

	public async Task DeleteDistributionList(int orgItemId, int accountId)
	{
		var result = await _proxyProvider.ExchangeServer.DeleteDistributionListAsync(orgItemId, accountId);

		ApiExceptionHelper.ThrowApiExceptionIfError(result);
	}

	/// <summary>
	/// The same integer carries either the new account id or an error code, so it is checked before
	/// anything else uses it. A null ManagedBy sends a null manager list.
	/// </summary>
	public async Task<int> CreateDistributionList(int orgItemId, DistributionListCreateUi model)
	{
		var accountId = await _proxyProvider.ExchangeServer.CreateDistributionListAsync(
			itemId: orgItemId,
			displayName: model.DisplayName,
			name: model.Name,
			domain: model.DomainName,
			managerId: model.ManagedBy?.ToArray());

		ApiExceptionHelper.ThrowApiExceptionIfError(accountId);

		// Journaling is attached in a second call, only when creation produced a positive id, the
		// model asks for it, and a rule id above zero was chosen.
		if (accountId > 0 && model != null && model.EnableJournaling && model.JournalingRuleId > 0)
		{
			await _proxyProvider.ExchangeServer.SetExchangeAccountJournalingRuleIdAsync(
					itemId: orgItemId,
					accountId: accountId,
					newExchangeJournalingRuleId: model.JournalingRuleId,
					scope: WebMapper.MapEnum<JournalingRuleScope>(model.JournalingRuleScope)
				);
		}

		return accountId;
	}

	/// <summary>
	/// Only users whose role is Administrator get import.
	/// </summary>
	public async Task<bool> IsImportEnabled()
	{
		var user = await _authorizedUser.GetUser();
		return user.Role == UserRole.Administrator;
	}

	/// <summary>
	/// Whatever EnableJournaling value the mapper produced is replaced by the package's journaling
	/// quota check, so journaling data is loaded only when the quota allows it.
	/// </summary>
	public async Task<DistributionListEditGeneralUi> GetDistributionListEditGeneralSettings(int distributionListId, int orgItemId, int packageId)
	{
		var model = WebMapper.ToDistributionListEditGeneralUi(
				await _proxyProvider.ExchangeServer.GetDistributionListGeneralSettingsAsync(
						itemId: orgItemId, accountId: distributionListId
					)
			);

		var packageContext = await _packageContext.GetCachedPackageContext(packageId);
		model.EnableJournaling = PackageContextHelper.CheckQuota(packageContext, "Exchange2013.JournalingRulesUsers");

		// The rule id and scope come from dedicated journaling calls rather than the general
		// settings. A null rule leaves the mapped scope unchanged.
		if (model != null && model.EnableJournaling && model.JournalingRuleId > 0)
		{
			model.JournalingRuleId = await _proxyProvider.ExchangeServer.GetExchangeAccountJournalingRuleIdAsync(itemId: orgItemId, accountId: distributionListId);
			var rule = await _proxyProvider.ExchangeServer.GetExchangeAccountJournalingRuleAsync(itemId: orgItemId, accountId: distributionListId);
			if (rule != null)
				model.JournalingRuleScope = WebMapper.ToJournalingRuleScopeUi(rule.Scope);
		}

		return model;
	}

	/// <summary>
	/// Null manager or member collections are sent as empty arrays. Accounts are identified to the
	/// proxy by AccountName only.
	/// </summary>
	public async Task UpdateDistributionListGeneralSettings(int orgItemId, int distributionListId, DistributionListEditGeneralUi model)
	{
		var result = await _proxyProvider.ExchangeServer.SetDistributionListGeneralSettingsAsync(
			itemId: orgItemId,
			accountId: distributionListId,
			displayName: model.DisplayName,
			hideAddressBook: model.HideFromAddressBook,
			managerAccount: model.ManagerAccount == null ? Array.Empty<string>() : model.ManagerAccount.Select(m => m.AccountName).ToArray(),
			memberAccounts: model.MembersAccounts == null ? Array.Empty<string>() : model.MembersAccounts.Select(m => m.AccountName).ToArray(),
			notes: model.Notes,
			organizationLocationId: model.OrganizationLocationId
			);

		ApiExceptionHelper.ThrowApiExceptionIfError(result);

		// The journaling rule is applied only after the general settings succeed. A failed
		// settings call throws first, so the rule is left as it was.
		if (model != null && model.EnableJournaling && model.JournalingRuleId > 0)
		{
			await _proxyProvider.ExchangeServer.SetExchangeAccountJournalingRuleIdAsync(
					itemId: orgItemId,
					accountId: distributionListId,
					newExchangeJournalingRuleId: model.JournalingRuleId,
					scope: WebMapper.MapEnum<JournalingRuleScope>(model.JournalingRuleScope)
				);
		}
	}

	public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int distributionListId)
	{
		var result = await _proxyProvider.ExchangeServer.GetDistributionListEmailAddressesAsync(itemId: orgItemId, accountId: distributionListId);

		return result.ToArray(WebMapper.ToExchangeEmailAddressUi);
	}

	/// <summary>
	/// Only the differences are sent, found with set-based Except, which also merges duplicates.
	/// For example, old {a, b} and new {b, c} with primary c gives: add c, set c as primary, delete
	/// a. Adding comes first so a new primary address already exists when it is set. Deleting comes
	/// last so the address that was primary is replaced before it is removed.
	/// </summary>
	public async Task UpdateEmailAddresses(int orgItemId, int distributionListId, string[] emailAddresses, string primary)
	{
		var editedAddresses = await GetEmailAddresses(orgItemId: orgItemId, distributionListId: distributionListId);
		var oldEmailAddresses = editedAddresses.Select(s => s.EmailAddress).ToArray();

		var addressesToDelete = oldEmailAddresses.Except(emailAddresses).ToArray();
		var addressesToAdd = emailAddresses.Except(oldEmailAddresses).ToArray();

		foreach (var address in addressesToAdd)
		{
			await _proxyProvider.ExchangeServer.AddDistributionListEmailAddressAsync(
				itemId: orgItemId,
				accountId: distributionListId,
				emailAddress: address);
		}

		await _proxyProvider.ExchangeServer.SetDistributionListPrimaryEmailAddressAsync(
				itemId: orgItemId,
				accountId: distributionListId,
				emailAddress: primary);

		await _proxyProvider.ExchangeServer.DeleteDistributionListEmailAddressesAsync(
				itemId: orgItemId,
				accountId: distributionListId,
				emailAddresses: addressesToDelete);
	}

	/// <summary>
	/// Both message types are derived rather than stored. A non-empty accept list means
	/// OnlySelected, otherwise All. A non-empty reject list means Sender, otherwise None.
	/// </summary>
	public async Task<DistributionListMailFlowUi> GetDistributionListMailFlowSettings(int distributionListId, int orgItemId)
	{
		var settings = WebMapper.ToDistributionListMailFlowUi(
				await _proxyProvider.ExchangeServer.GetDistributionListMailFlowSettingsAsync(itemId: orgItemId, accountId: distributionListId)
			);

		settings.AcceptMessagesType = settings.AcceptAccounts != null && settings.AcceptAccounts.Any()
			? DistributionGroups.AcceptMessagesType.OnlySelected : DistributionGroups.AcceptMessagesType.All;

		settings.RejectMessagesType = settings.RejectAccounts != null && settings.RejectAccounts.Any()
			? DistributionGroups.RejectMessagesType.Sender : DistributionGroups.RejectMessagesType.None;

		return settings;
	}

	/// <summary>
	/// Null accept or reject collections are sent as empty arrays. The proxy's result is not
	/// inspected.
	/// </summary>
	public async Task UpdateDistributionListMailFlowSettings(int distributionListId, int orgItemId, DistributionListMailFlowUi model)
	{
		await _proxyProvider.ExchangeServer.SetDistributionListMailFlowSettingsAsync(
			itemId: orgItemId,
			accountId: distributionListId,
			acceptAccounts: model.AcceptAccounts == null ? Array.Empty<string>() : model.AcceptAccounts.Select(a => a.AccountName).ToArray(),
			rejectAccounts: model.RejectAccounts == null ? Array.Empty<string>() : model.RejectAccounts.Select(a => a.AccountName).ToArray(),
			requireSenderAuthentication: model.RequireAuthenticated);
	}

	/// <summary>
	/// Only the reply's Value is mapped, and no error check is made on the reply.
	/// </summary>
	public async Task<DistributionListPermissionsUi> GetDistributionListPermissions(int distributionListId, int orgItemId)
	{
		var result = await _proxyProvider.ExchangeServer.GetDistributionListPermissionsAsync(itemId: orgItemId, accountId: distributionListId);

		return WebMapper.ToDistributionListPermissionsUi(result.Value);
	}

	public async Task UpdateDistributionListPermissions(int distributionListId, int orgItemId, DistributionListPermissionsUi model)
	{
		await _proxyProvider.ExchangeServer.SetDistributionListPermissionsAsync(
			itemId: orgItemId,
			accountId: distributionListId,
			sendAsAccounts: model.SendAsAccounts == null ? Array.Empty<string>() : model.SendAsAccounts.Select(a => a.AccountName).ToArray(),
			sendOnBehalfAccounts: model.SendOnBehalfAccounts == null ? Array.Empty<string>() : model.SendOnBehalfAccounts.Select(a => a.AccountName).ToArray()
			);
	}

	/// <summary>
	/// The result lists the distribution lists that contain this list first. Security groups follow
	/// only when the package's security group quota allows, and that flag is stored on the model so
	/// callers can see it.
	/// </summary>
	public async Task<DistributionListMemberOfUi> GetDistributionListMemberOf(int distributionListId, int orgItemId, int packageId)
	{
		var model = new DistributionListMemberOfUi();

		var packageContext = await _packageContext.GetCachedPackageContext(packageId);
		model.SecurityGroupsEnabled = PackageContextHelper.CheckQuota(packageContext, "HostedSolution.SecurityGroups");


		var groups = new List<ExchangeAccountUi>();

		groups.AddRange((await _proxyProvider.ExchangeServer.GetDistributionListsByMemberAsync(orgItemId, distributionListId)).ToArray(WebMapper.ToExchangeAccountUi));

		if (model.SecurityGroupsEnabled)
		{
			groups.AddRange((await _proxyProvider.Organizations.GetSecurityGroupsByMemberFastAsync(orgItemId, distributionListId)).ToArray(WebMapper.ToExchangeAccountUi));
		}

		model.Groups = groups.ToArray();

		return model;
	}

	/// <summary>
	/// The current membership is re-read and compared to the new one by AccountName. For example,
	/// old {G1, G2} and new {G2, G3} removes G1 and adds G3. Removals run first and their results
	/// are not checked. Additions all run even after one fails. Only the first failing code is kept
	/// and thrown at the end, so later successful additions are already applied.
	/// </summary>
	public async Task UpdateDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, DistributionListMemberOfUi model)
	{
		var oldModel = await GetDistributionListMemberOf(distributionListId, orgItemId, packageId);

		var oldGroups = oldModel.Groups ?? Array.Empty<ExchangeAccountUi>();
		var newGroups = model.Groups ?? Array.Empty<ExchangeAccountUi>();

		var groupsToRemove = oldGroups.Where(g => Array.Find(newGroups, m => m.AccountName == g.AccountName) == null);
		var groupsToAdd = newGroups.Where(g => Array.Find(oldGroups, m => m.AccountName == g.AccountName) == null);

		foreach (var group in groupsToRemove)
		{
			await RemoveGroup(group, orgItemId, distributionListId);
		}
		int? securityGroupError = null;
		foreach (var group in groupsToAdd)
		{
			var result = await AddGroup(group, orgItemId, distributionListId);
			if (result.IsError())
				securityGroupError ??= result;
		}

		if (securityGroupError.HasValue)
		{
			ApiExceptionHelper.ThrowApiExceptionIfError(securityGroupError.Value);
		}
	}

	#region Helpers

	/// <summary>
	/// The account type decides the call. A distribution list gets this list added as a member and
	/// 0 is returned without inspecting the proxy call. Any other type is treated as a security
	/// group, and that call's integer result is returned for error checking.
	/// </summary>
	private async Task<int> AddGroup(ExchangeAccountUi accountUi, int orgItemId, int distributionListId)
	{
		if (accountUi.AccountType == ExchangeAccountType.DistributionList)
		{
			await _proxyProvider.ExchangeServer.AddDistributionListMemberAsync(
				itemId: orgItemId,
				distributionListName: accountUi.AccountName,
				memberId: distributionListId);

			return 0;
		}

		var result = await _proxyProvider.Organizations.AddObjectToSecurityGroupAsync(
			itemId: orgItemId,
			accountId: distributionListId,
			groupName: accountUi.AccountName);

		return result;
	}

	/// <summary>
	/// This mirrors AddGroup's dispatch on the account type. Neither removal call returns a result
	/// to the caller.
	/// </summary>
	private async Task RemoveGroup(ExchangeAccountUi accountUi, int orgItemId, int distributionListId)
	{
		if (accountUi.AccountType == ExchangeAccountType.DistributionList)
		{
			await _proxyProvider.ExchangeServer.DeleteDistributionListMemberAsync(
				itemId: orgItemId,
				distributionListName: accountUi.AccountName,
				memberId: distributionListId);
		}
		else
		{
			await _proxyProvider.Organizations.DeleteObjectFromSecurityGroupAsync(
				itemId: orgItemId,
				accountId: distributionListId,
				groupName: accountUi.AccountName);
		}
	}
	#endregion
}
