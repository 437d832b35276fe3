/*
 * Blazor page that shows the quotas of the package whose id comes from the "packageId" query
 * string. OnInitializedAsync loads the package details, then the owner's user info, then the quota
 * groups, keeps only the groups that have quotas, and makes the first of those active.
 * _isInitialized is set only after all loading finishes. GetOwnerInitials builds an avatar label
 * from the loaded owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.ViewQuotas;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/space-statistics/view-quotas")]
public partial class ViewQuotas : ComponentBase
{
	private enum AddonsTabKey
	{
		SpaceAddons
	}

	private bool _isInitialized;
	private PackageDetailsUi _package;
	private UserUi _owner;
	private AddonsTabKey _activeAddonsTab;
	private List<DataSetQuotaGroupUi> _quotaGroups;
	/// <summary>
	/// Starts empty rather than null so the markup can iterate it before loading completes.
	/// </summary>
	private List<DataSetQuotaGroupUi> _visibleQuotaGroups = new List<DataSetQuotaGroupUi>();

	/// <summary>
	/// Stays 0 when no quota group has quotas.
	/// </summary>
	private int _activeQuotaGroupId;

	[Inject]
	private IPackageController PackageController { get; set; }

	[Inject]
	private IUsersController UsersController { get; set; }

	[Inject]
	private IPackageAddonsController PackageAddonsController { get; set; }

	[Inject]
	private IPackageQuotasController PackageQuotasController { get; set; }

	[Inject]
	private MenuSingleton Menu { get; set; }

	[Inject]
	private NavigationManager Nav { get; set; }

	[Inject]
	private IStringLocalizer<ViewQuotas> Loc { get; set; }

	[Inject]
	private IStringLocalizer<PackageStatusUi> LocPackageStatus { get; set; }

	[Parameter]
	[SupplyParameterFromQuery(Name = "packageId")]
	public int PackageId { get; set; }

	protected override async Task OnInitializedAsync()
	{
		_package = await PackageController.GetPackageDetails(PackageId);
		// When _package is null the lifted comparison is false, so no user lookup runs and _owner
		// stays null.
		if (_package?.UserId > 0)
		{
			_owner = await UsersController.GetUserInfo(_package.UserId);
		}
		_quotaGroups = await PackageQuotasController.GetQuotas(PackageId, false);
		// A null result becomes an empty list, and groups whose Quotas is null or empty are
		// dropped.
		_visibleQuotaGroups = (_quotaGroups ?? new List<DataSetQuotaGroupUi>()).Where((DataSetQuotaGroupUi g) => g.Quotas != null && g.Quotas.Count > 0).ToList();
		if (_visibleQuotaGroups.Count > 0)
		{
			_activeQuotaGroupId = _visibleQuotaGroups[0].GroupId;
		}
		await base.OnInitializedAsync();
		// Set after every await so a render during loading still sees the flag as false.
		_isInitialized = true;
	}

	private string GetOwnerInitials()
	{
		string firstName = _owner?.FirstName?.Trim();
		string lastName = _owner?.LastName?.Trim();

		// Names take precedence over the user name, e.g. "ann"/"lee" gives "AL", and a last name
		// "Lee" alone gives "L".
		if (!string.IsNullOrEmpty(firstName) || !string.IsNullOrEmpty(lastName))
		{
			string firstInitial = string.IsNullOrEmpty(firstName) ? string.Empty : firstName.Substring(0, 1);
			string lastInitial = string.IsNullOrEmpty(lastName) ? string.Empty : lastName.Substring(0, 1);
			return (firstInitial + lastInitial).ToUpperInvariant();
		}

		var userName = _owner?.UserName?.Trim();
		if (string.IsNullOrEmpty(userName))
		{
			return string.Empty;
		}

		// Only the first two parts are used, e.g. "john.doe_x" gives "JD", while "admin" falls
		// through to "A".
		var parts = userName.Split(new[] { ' ', '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length >= 2)
		{
			return (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant();
		}

		return userName.Substring(0, 1).ToUpperInvariant();
	}
}
