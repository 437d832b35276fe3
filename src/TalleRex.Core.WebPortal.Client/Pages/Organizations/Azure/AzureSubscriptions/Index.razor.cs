/*
 * Blazor page for an organization's Azure plan subscriptions, where the user can create
 * subscriptions and start or cancel friendly-name renaming. On initialization it reads the
 * organization's settings to learn whether a rename is already running. GetAzurePlanSubscriptions
 * fetches the rows and records the plan id, and creation later relies on that id to choose between
 * creating a new plan or adding a subscription to the existing one. Creation runs through the
 * cascaded BackgroundActions and, when the API reports the plan unavailable, offers to order a new
 * plan. Renaming and cancelling show a global spinner, call the controller, then refresh page
 * state.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using ErrorHelper = TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;
using AlertStyle = TalleRex.Core.WebPortal.Components.Alert.AlertStyle;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSubscriptions;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/azure/azure-subscriptions/index")]
public partial class Index : ComponentBase
{
	[Inject] private IJSRuntime Js { get; set; }
	[Inject] private IAzureSubscriptionsController AzureSubscriptionsController { get; set; }
	[Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }

	/// <summary>
	/// Read from the orgItemId query value and 0 when absent; passed to every controller call on
	/// this page.
	/// </summary>
	[Parameter]
	[SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; }

	/// <summary>
	/// Goes into edit links and into the create and rename calls.
	/// </summary>
	[Parameter]
	[SupplyParameterFromQuery(Name = "packageId")]
	public int PackageId { get; set; }

	/// <summary>
	/// Must be supplied by an ancestor; both background-creation methods dereference it.
	/// </summary>
	[CascadingParameter] public BackgroundActions BackgroundActions { get; set; }

	private SimpleTable<PartnerSubscriptionUi> _azureSubscriptionsTable;

	/// <summary>
	/// Mirrors the server flag ChangingAzureSubscriptionFriendlyNameInProgress: set on init and
	/// after a rename, cleared after a successful cancel.
	/// </summary>
	private bool _subscriptionRenaming;
	/// <summary>
	/// Blocks a second create while one is pending; reset in the finally block whatever the
	/// outcome.
	/// </summary>
	private bool _creatingSubscription;
	/// <summary>
	/// Null until the first load, then empty string when no plan exists; creation treats null and
	/// empty alike and creates a plan with its first subscription.
	/// </summary>
	private string _azurePlanId;
	private PartnerSubscriptionUi[] _azureSubscriptions;

	/// <summary>
	/// Matched ordinally against either the Caption or the Kind of each returned error.
	/// </summary>
	private const string AzurePlanUnavailableErrorCode = "AZURE_PLAN_UNAVAILABLE";

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// On failure the error is toasted and the renaming flag keeps its default false.
			OrganizationO365SettingsUi settings = await OrganizationSharedController.GetOrganizationO365SettingsWithoutCache(OrgItemId);
			_subscriptionRenaming = settings?.ChangingAzureSubscriptionFriendlyNameInProgress ?? false;
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}

		await base.OnInitializedAsync();
	}

	private string BuildEditUrl(string subscriptionId)
	{
		QueryParams queryParams = new()
		{
			{ QueryParam.ItemId, subscriptionId },
		};

		return UrlInfo.BuildUrl(
			Control.SpaceExchangeServer_AzureSubscriptionEdit,
			packageId: PackageId,
			orgItemId: OrgItemId,
			queryParams: queryParams
		);
	}

	private static bool CanRename(PartnerSubscriptionUi subscription)
	{
		// Ordinal, so case-sensitive: "Azure plan" passes, "azure plan" and a null name do not.
		return subscription.FriendlyName?.StartsWith("Azure", StringComparison.Ordinal) == true;
	}

	private string StatusText(PartnerSubscriptionUi subscription)
	{
		// Falls back to the enum name when the server text is null or blank.
		if (!string.IsNullOrWhiteSpace(subscription.StatusStr))
		{
			return subscription.StatusStr;
		}

		return subscription.Status.ToString();
	}

	private static string StatusBadgeClass(SubscriptionStatus status)
	{
		// Any value outside the three listed states gets the "none" style.
		return status switch
		{
			SubscriptionStatus.Active => "asi-status asi-status--active",
			SubscriptionStatus.Suspended => "asi-status asi-status--suspended",
			SubscriptionStatus.Deleted => "asi-status asi-status--deleted",
			_ => "asi-status asi-status--none",
		};
	}

	private static string StatusBadgeIcon(SubscriptionStatus status)
	{
		return status switch
		{
			SubscriptionStatus.Active => "brilalin-check",
			SubscriptionStatus.Suspended => "brilalin-info-circle",
			SubscriptionStatus.Deleted => "brilalin-trash",
			_ => "brilalin-cross",
		};
	}

	private static string FormatDate(DateTime value)
	{
		// An unset DateTime shows a dash; otherwise "g" gives the current culture's short date and
		// short time.
		return value == default ? "—" : value.ToString("g");
	}

	private async Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions()
	{
		try
		{
			// If this or the next call throws, the fields keep their previous values, so the
			// return below yields the last loaded rows or an empty array.
			_azurePlanId = await AzureSubscriptionsController.GetAzurePlanId(OrgItemId);

			if (!string.IsNullOrEmpty(_azurePlanId))
			{
				_azureSubscriptions = await AzureSubscriptionsController.GetAzurePlanSubscriptions(OrgItemId, _azurePlanId);
			}
			else
			{
				// No AzurePlan is provisioned for this org yet; render an empty table so the
				// "Create subscription" flow can kick off the first AzurePlan.
				_azurePlanId = string.Empty;
				_azureSubscriptions = Array.Empty<PartnerSubscriptionUi>();
			}

			StateHasChanged();
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}

		// Default string ordering puts subscriptions with a null FriendlyName first.
		return _azureSubscriptions?.OrderBy(s => s.FriendlyName).ToArray() ?? Array.Empty<PartnerSubscriptionUi>();
	}

	private async Task CreateAzureSubscription()
	{
		if (_creatingSubscription)
		{
			return;
		}

		// The confirmation is shown before the guard flag is set, so the flag only covers the
		// period after the user has agreed.
		bool proceed = await JsHelper.Confirm(
			Js,
			LocalizationHelper.Localize(this, "AzurePlanWillBeCreated"),
			iconClass: "brilalin-info-circle");

		if (!proceed)
		{
			return;
		}

		_creatingSubscription = true;

		try
		{
			await CreateAzureSubscriptionAsync();
			await _azureSubscriptionsTable.Reload(true);
		}
		catch (ApiException apiEx) when (IsAzurePlanUnavailable(apiEx))
		{
			// Reached only when an error carries the unavailable code; if the user declines,
			// nothing else happens.
			bool orderNow = await JsHelper.Confirm(
				Js,
				LocalizationHelper.Localize(this, "AzurePlanUnavailable_OrderNewPrompt"),
				iconClass: "brilalin-info-circle");

			if (orderNow)
			{
				try
				{
					await OrderNewAzurePlanAsync();
					await _azureSubscriptionsTable.Reload(true);
				}
				catch
				{
				}
			}
		}
		catch
		{
		}
		finally
		{
			// Runs after success, after declining to order, and after any failure, so the button
			// becomes usable again.
			_creatingSubscription = false;
		}
	}

	private async Task CreateAzureSubscriptionAsync()
	{
		await BackgroundActions.RunActionAsync<object>(
			async () =>
			{
				// Both null and empty plan ids take the create-plan branch.
				if (string.IsNullOrEmpty(_azurePlanId))
				{
					await AzureSubscriptionsController.CreateAzurePlanWithSubscription(OrgItemId);
				}
				else
				{
					await AzureSubscriptionsController.CreateSubscriptionInAzurePlan(OrgItemId, _azurePlanId, PackageId);
				}

				// The action has no result, so null satisfies the object type argument.
				return null;
			},
			LocalizationHelper.Localize(this, "AzureSubscriptionCreating"),
			LocalizationHelper.Localize(this, "AzureSubscriptionCreated"));
	}

	private async Task OrderNewAzurePlanAsync()
	{
		await BackgroundActions.RunActionAsync<object>(
			async () =>
			{
				await AzureSubscriptionsController.OrderNewAzurePlan(OrgItemId);
				return null;
			},
			LocalizationHelper.Localize(this, "OrderingNewAzurePlan"),
			LocalizationHelper.Localize(this, "NewAzurePlanOrdered"));
	}

	private static bool IsAzurePlanUnavailable(ApiException ex)
	{
		// An exception without an error list never counts as plan-unavailable.
		if (ex.Errors == null)
		{
			return false;
		}

		return ex.Errors.Any(e => string.Equals(e.Caption, AzurePlanUnavailableErrorCode, StringComparison.Ordinal)
			|| string.Equals(e.Kind, AzurePlanUnavailableErrorCode, StringComparison.Ordinal));
	}

	private async Task CancelSubscriptionRenaming()
	{
		bool confirmed = await JsHelper.Confirm(
			Js,
			LocalizationHelper.Localize(this, "ConfirmCancelRenaming"),
			iconClass: "brilalin-info-circle");

		if (!confirmed)
		{
			return;
		}

		try
		{
			// The spinner is disposed when the block ends, including when the controller call
			// throws.
			await using (GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize(this, "RenamingCanceling")))
			{
				await AzureSubscriptionsController.CancelSubscriptionRenaming(OrgItemId);
				_subscriptionRenaming = false;

				await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RenamingCancelled"));
				StateHasChanged();
			}
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
	}

	private async Task RenameSubscription(string subscriptionId, string friendlyName)
	{
		// An empty id returns before any prompt is shown.
		if (string.IsNullOrEmpty(subscriptionId))
		{
			return;
		}

		bool confirmed = await JsHelper.Confirm(
			Js,
			LocalizationHelper.LocalizeFormat(this, "ConfirmRename", friendlyName ?? subscriptionId),
			iconClass: "brilalin-edit");

		if (!confirmed)
		{
			return;
		}

		try
		{
			await using (GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize(this, "AzureSubscriptionRenaming")))
			{
				await AzureSubscriptionsController.UpdateSubscriptionFriendlyName(OrgItemId, subscriptionId, PackageId);

				// Read without cache right after starting the rename so the in-progress flag
				// reflects the task just launched.
				OrganizationO365SettingsUi settings = await OrganizationSharedController.GetOrganizationO365SettingsWithoutCache(OrgItemId);
				_subscriptionRenaming = settings?.ChangingAzureSubscriptionFriendlyNameInProgress ?? false;

				await _azureSubscriptionsTable.Reload(true);

				await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RenamingTaskWasRun"));
				StateHasChanged();
			}
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
	}
}
