/*
 * A Blazor component for assigning organization accounts (users, mailboxes and shared mailboxes)
 * to an Intune app, kept in step with the parent through the bound AssignedAccountIds list. On
 * initialization it fetches the accounts, derives the assigned subset from the bound ids and
 * caches organization info. When IntuneAppId is positive, per-account membership statuses then
 * load in the background. Adding or removing edits the bound list in place, notifies the parent,
 * clears the pending selection and reloads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class IntuneAppUsersList : ComponentBase
{
	private bool _isLoading = true;
	private bool _statusLoading;
	private bool _refreshing;
	private string[] _toBeAdded = [];
	private int[] _toBeRemoved = [];
	private List<ExchangeAccountUi> _allAccounts = [];
	private List<ExchangeAccountUi> _assignedAccounts = [];
	private ISimpleTable? _table;
	/// <summary>
	/// Membership status per account id, filled by LoadStatusesAsync.
	/// </summary>
	private Dictionary<int, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi> _statusByAccountId = [];

	private readonly ExchangeAccountOptions _accountOptions = new ExchangeAccountOptions
	{
		Users = true,
		Mailboxes = true,
		SharedMailboxs = true
	};
	private OrganizationInfoUi? _orgInfo;

	[Parameter] public int? OrgItemId { get; set; }
	[Parameter] public int IntuneAppId { get; set; }
	[Parameter, EditorRequired] public List<int> AssignedAccountIds { get; set; } = null!;
	[Parameter] public EventCallback<List<int>> AssignedAccountIdsChanged { get; set; }

	[Inject] private IApplicationsController ApplicationsController { get; set; } = null!;
	[Inject] private IExchangeAccountController ExchangeAccountController { get; set; } = null!;
	[Inject] private IOrganizationController OrganizationController { get; set; } = null!;
	[Inject] private IconsService I { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		_isLoading = true;
		await Load();
		_isLoading = false;
		if (IntuneAppId > 0)
		{
			// Not awaited, so the list renders before statuses arrive; LoadStatusesAsync calls
			// StateHasChanged itself and catches its own failures.
			_ = LoadStatusesAsync();
		}
	}

	private async Task LoadStatusesAsync()
	{
		if (IntuneAppId <= 0)
		{
			return;
		}

		_statusLoading = true;
		StateHasChanged();
		try
		{
			var statuses = await ApplicationsController.GetIntuneAppAccountMembershipStatuses(
				OrgItemId, IntuneAppId);
			// Grouping first means duplicate AccountIds keep only the first status instead of
			// making ToDictionary throw.
			_statusByAccountId = statuses
				.GroupBy(s => s.AccountId)
				.ToDictionary(g => g.Key, g => g.First());
		}
		catch
		{
			// Any failure leaves an empty map rather than propagating the exception.
			_statusByAccountId = [];
		}
		finally
		{
			_statusLoading = false;
			StateHasChanged();
		}
	}

	public Task ReloadStatuses() => LoadStatusesAsync();

	public async Task Load()
	{
		// OrgItemId must be set; a null value throws InvalidOperationException here.
		var accounts = await ExchangeAccountController.GetAccounts(OrgItemId!.Value, _accountOptions);
		_allAccounts = accounts.ToList();

		var assignedAccountIdSet = AssignedAccountIds.ToHashSet();
		// Ids with no matching fetched account stay in AssignedAccountIds but are left out of this
		// list.
		_assignedAccounts = _allAccounts.Where(a => assignedAccountIdSet.Contains(a.AccountId)).ToList();
		// Fetched only once, since later reloads find it already set.
		_orgInfo ??= await OrganizationController.GetOrganizationInfo(OrgItemId!.Value);
	}

	public async Task Reload()
	{
		await Load();
		_table?.Reload();
		StateHasChanged();
	}

	private async Task Refresh()
	{
		_refreshing = true;
		StateHasChanged();
		try
		{
			await Reload();
			if (IntuneAppId > 0)
			{
				await LoadStatusesAsync();
			}
		}
		finally
		{
			_refreshing = false;
			StateHasChanged();
		}
	}

	private async Task AddSelection()
	{
		// _toBeAdded holds account names, not ids. For example, selecting "a" and "b" yields the
		// ids of every account with either name.
		var accountIds = _allAccounts
			.Where(a => _toBeAdded.Contains(a.AccountName))
			.Select(a => a.AccountId)
			.ToList();

		foreach (var accountId in accountIds)
		{
			if (!AssignedAccountIds.Contains(accountId))
			{
				// Changes the parent's list directly and skips ids already present, so repeated
				// adds create no duplicates.
				AssignedAccountIds.Add(accountId);
			}
		}

		if (AssignedAccountIdsChanged.HasDelegate)
		{
			await AssignedAccountIdsChanged.InvokeAsync(AssignedAccountIds);
		}

		_toBeAdded = [];
		await Reload();
	}

	private async Task RemoveSelection()
	{
		// _toBeRemoved holds account ids taken from the table selection.
		AssignedAccountIds.RemoveAll(id => _toBeRemoved.Contains(id));
		if (AssignedAccountIdsChanged.HasDelegate)
		{
			await AssignedAccountIdsChanged.InvokeAsync(AssignedAccountIds);
		}

		_toBeRemoved = [];
		await Reload();
	}

	private void OnTableSelectionChanged(ExchangeAccountUi[] selectedItems)
	{
		// Each selection change replaces the pending removal set.
		_toBeRemoved = [.. selectedItems.Select(x => x.AccountId)];
	}
}
