/*
 * Renders the RDS settings tab strip for one user. Each tab links to the edit-settings page
 * through GetUrl. The custom-defaults tab appears only when an availability check for the current
 * UserId succeeds. That check runs in OnParametersSetAsync and its result is cached per UserId, so
 * BuildRenderTree reads a stored flag rather than awaiting anything.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TabComponents = TalleRex.Core.WebPortal.Components.Tabs;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

public class RdsTabs : ComponentBase
{
	/// <summary>
	/// Cached result of the last availability check. _availabilityUserId stays null until the first
	/// check, so the first parameter set always queries.
	/// </summary>
	private bool _isCustomDefaultsAvailable = false;
	private int? _availabilityUserId = null;

	[Inject] private AuthStateProvider AuthStateProvider { get; set; } = default!;
	
	[Inject] private IUsersController UsersController { get; set; } = default!;

	[Parameter] public int UserId { get; set; }

	[Parameter] public Tabs ActiveTab { get; set; }

	protected override async Task OnParametersSetAsync()
	{
		// If UserId has changed
		if (_availabilityUserId != UserId)
		{
			_availabilityUserId = UserId;
			// Queried again only when UserId changes. A parent re-render that passes the same
			// UserId reuses the stored flag and makes no controller call.
			_isCustomDefaultsAvailable = await RdsCustomDefaultsAvailability.IsAvailable(AuthStateProvider, UsersController, UserId);
		}

		await base.OnParametersSetAsync();
	}

	/// <summary>
	/// Builds the edit-settings URL for the user, carrying the settings control and settings name
	/// as query parameters.
	/// </summary>
	internal static string GetUrl(int userId, string settingsControl, string settingsName)
	{
		var queryParams = new QueryParams
		{
			{ QueryParam.SpaceSettings_EditSettings_SettingsControl, settingsControl },
			{ QueryParam.SpaceSettings_EditSettings_SettingsName, settingsName }
		};

		return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings, userId, queryParams: queryParams);
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TabComponents.Tabs<Tabs>>(0);
		builder.AddComponentParameter(1, "SelectedTabId", ActiveTab);
		builder.AddComponentParameter(2, "ContentClass", "border border-top-0 p-3");
		builder.AddComponentParameter(3, "Class", "nav-tabs mb-2");
		builder.AddAttribute(4, "Items", (RenderFragment)(itemsBuilder =>
		{
			// Each AddTab call uses sequence numbers start through start+4, so the starts 5, 11,
			// 16 and 21 keep the ranges from overlapping. The conditional tab has its own fixed
			// range, which lets diffing handle its appearance and removal.
			AddTab(itemsBuilder, 5, Tabs.RdsPolicy, "SettingsRdsPolicy");
			AddTab(itemsBuilder, 11, Tabs.RdsDefaults, "SettingsRdsDefaults");
			if (_isCustomDefaultsAvailable)
			{
				AddTab(itemsBuilder, 16, Tabs.RdsCustomDefaults, "SettingsRdsCustomDefaults");
			}
			AddTab(itemsBuilder, 21, Tabs.RdsProfileDisks, "SettingsRdsProfileDisks");
		}));
		builder.CloseComponent();
	}

	private void AddTab(RenderTreeBuilder builder, int sequence, Tabs tab, string settingsControl)
	{
		builder.OpenComponent<TabComponents.Tab<Tabs>>(sequence);
		builder.AddComponentParameter(sequence + 1, "Id", tab);
		// The tab's ToString() text serves as the settings name in the URL and also feeds the
		// localized label below.
		builder.AddComponentParameter(sequence + 2, "NavigateUrl", GetUrl(UserId, settingsControl, tab.ToString()));
		builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(contentBuilder =>
			contentBuilder.AddContent(sequence + 4, LocalizationHelper.Localize(tab, null))));
		builder.CloseComponent();
	}
}
