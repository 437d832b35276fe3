/*
 * Header toolbar with a privileged-access link that shows a pending-request count, a widget-grid
 * button on the home page, and a bell dropdown listing background action messages. Callers run
 * work through RunActionAsync, which records an Info item, awaits the work, then overwrites the
 * same item with a Success or Danger message, raises toasts, and fires ActionCompleted afterwards.
 * PAM data loads at initialization and reloads on every navigation and on each
 * PamRequestStatusUpdatedEvent from the component bus. Dispose detaches both handlers that
 * OnInitialized attaches.
 */
using System.Collections.Concurrent;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.Notifications;

public class BackgroundActions : ComponentBase, IDisposable
{
	/// <summary>
	/// Keyed by item Id; re-storing the same item replaces its entry, so one action stays one row
	/// while its state changes.
	/// </summary>
	private readonly ConcurrentDictionary<string, BackgroundActionItem> _actionItems = new();

	private bool _isWidgetGridSettingsVisible;

	#region PAM
	/// <summary>
	/// The PAM icon renders only once loading has finished and left non-null data.
	/// </summary>
	private bool _isPAMDataLoaded = false;

	private PamResponseDataUi? _pamData;
	#endregion


	[Parameter] public string? Class { get; set; }
	[Parameter] public int? UserId { get; set; }


	[Parameter] public int? SelectedUserId { get; set; }

	[Inject] private IJSRuntime JS { get; set; }

	[Inject] private IconsService IconsService { get; set; }

	[Inject] private NavigationManager NavigationManager { get; set; }

	[Inject] private ComponentBus Bus { get; set; }

	[Inject] private IPrivilegedAccessController PrivilegedAccessController { get; set; }
	[Inject] private AuthStateProvider Auth { get; set; }

	[Inject] private IUsersController UsersController { get; set; }
	[Inject] private IDocumentationPoliciesController DocumentationPoliciesController { get; set; }

	/// <summary>
	/// Raised from a finally block, so it fires after each run whether the action succeeded or
	/// threw.
	/// </summary>
	public EventHandler? ActionCompleted { get; set; }

	private DefaultHtmlSanitizer? _defaultHtmlSanitizer;
	private DefaultHtmlSanitizer DefaultHtmlSanitizer =>
		_defaultHtmlSanitizer ??= new DefaultHtmlSanitizer();

	private string? _pamIconClass;


	protected override void OnInitialized()
	{
		_isWidgetGridSettingsVisible = GetWidgetGridSettingsVisibleValue();

		// Both subscriptions are undone in Dispose; without that the singleton-style navigation
		// manager and bus would keep calling into a disposed component.
		NavigationManager.LocationChanged += OnLocationChanged;

		Bus.Subscribe<PamRequestStatusUpdatedEvent>(OnPamRequestStatusUpdated);

		base.OnInitialized();
	}

	protected override async Task OnInitializedAsync()
	{


		await SetPamDataAsync();


		await base.OnInitializedAsync();
	}

	/// <summary>
	/// Users without view rights get null data, which hides the icon. Exceptions are only logged to
	/// the console and also leave null. The loaded flag is set in every case, so this method does
	/// not throw out to its callers.
	/// </summary>
	private async Task SetPamDataAsync()
	{
		try
		{
			var currentUser = await Auth.GetCurrentUser();
			var hasAccess = AuthHelper.GetPermission(
				currentUser,
				PeerPerm.DocumentationPrivilegedAccessManagement);

			// HasFlag passes whenever the View bit is present, including combined access values
			// such as view plus edit.
			if (!hasAccess.HasFlag(RoleAccessTypeUi.View))
			{
				// если нет прав на просмотр, то не загружаем данные
				_pamData = null;
				return;
			}

			var result = await PrivilegedAccessController.GetPamResponseData(customerId:0);
			_pamData = result;

			SetPamIconClass();
		}
		catch (Exception ex)
		{
			Console.WriteLine($"Error fetching PAM requests data: {ex.Message}");
			_pamData = null;
		}
		finally
		{
			_isPAMDataLoaded = true;
		}
	}

	public void Dispose()
	{
		NavigationManager.LocationChanged -= OnLocationChanged;
		Bus.UnSubscribe<PamRequestStatusUpdatedEvent>(OnPamRequestStatusUpdated);
	}

	/// <summary>
	/// Wraps the fixed success text in a function that ignores the result. An empty text means the
	/// item stays at Info after success and no success toast is shown.
	/// </summary>
	public Task<T> RunActionAsync<T>(Func<Task<T>> action,
		string initMessage,
		string successMessage = "",
		string errorMessagePrefix = "")
		=>
		RunActionAsyncInternal(action, initMessage,
			_ => successMessage,
			errorMessagePrefix);

	public Task<T> RunActionAsync<T>(Func<Task<T>> action,
		string initMessage,
		Func<T, string> successMessage,
		string errorMessagePrefix = "")
		=>
		RunActionAsyncInternal(action, initMessage,
			successMessage,
			errorMessagePrefix);

	/// <summary>
	/// Adapts a result-less action to the generic path by returning a dummy 0.
	/// </summary>
	public Task RunActionAsync(Func<Task> action,
		string initMessage,
		string successMessage = "",
		string errorMessagePrefix = "")
	{


		async Task<int> Action()
		{
			await action();
			return 0;
		}

		return RunActionAsyncInternal(
			Action,

			initMessage,
			_ => successMessage,
			errorMessagePrefix);
	}

	/// <summary>
	/// Event handlers must be async void; the outer catch keeps a failure from escaping onto the
	/// navigation event.
	/// </summary>
	private async void OnLocationChanged(object? sender, LocationChangedEventArgs e)
	{
		var check = GetWidgetGridSettingsVisibleValue();
		_isWidgetGridSettingsVisible = check == _isWidgetGridSettingsVisible ? _isWidgetGridSettingsVisible : check;

		try
		{
			await SetPamDataAsync();
		}
		catch (Exception ex)
		{
			await JsHelper.ToastError(JS, $"Error when updating PAM data: {ex.Message}");
		}

		// Required because navigation events arrive outside Blazor's own event handling, so no
		// render would follow automatically.
		StateHasChanged();
	}


	/// <summary>
	/// Plain substring test on the full URI, so any address containing the home index URL counts.
	/// </summary>
	private bool GetWidgetGridSettingsVisibleValue() => NavigationManager.Uri.Contains(Control.Home_Index.BlazorUrl);


	/// <summary>
	/// Stores the item and re-renders before toasting. Danger items get no toast here because
	/// RunActionAsyncInternal shows the error toast itself; Info and unlisted types get a 2000 ms
	/// info toast.
	/// </summary>
	private async Task AddOrUpdateActionItem(BackgroundActionItem item)
	{
		_actionItems[item.Id] = item;
		StateHasChanged();

		switch (item.Type)
		{
			case MessageType.Success:
				await JsHelper.ToastSuccess(JS, item.Message);
				break;
			case MessageType.Warning:
				await JsHelper.ToastWarning(JS, item.Message);
				break;
			case MessageType.Danger:
				break;
			default:
				await JsHelper.ToastInfo(JS, item.Message, null, 2000);
				break;
		}
	}

	private async Task<T> RunActionAsyncInternal<T>(Func<Task<T>> action,
		string initMessage,
		Func<T, string> successMessageFor,
		string errorMessagePrefix = "")

	{

		var actionItem = new BackgroundActionItem()
		{
			Message = initMessage,
			Type = MessageType.Info,
		};


		try
		{
			await AddOrUpdateActionItem(actionItem);

			var result = await action();

			var successMessage = successMessageFor(result);

			if (!string.IsNullOrEmpty(successMessage))
			{
				actionItem = UpdateActionItem(actionItem, MessageType.Success, successMessage);
				await AddOrUpdateActionItem(actionItem);
			}

			return result;
		}
		catch (ApiException e)
		{
			// Each API error overwrites the same item, so the list ends up showing only the last
			// error. Trim drops the leading space when no prefix is given, e.g. "" plus " Not
			// found" becomes "Not found".
			foreach (var apiError in e.Errors)
			{
				actionItem = UpdateActionItem(actionItem, MessageType.Danger, $"{errorMessagePrefix} {ErrorHelper.ApiErrorShortMessage(apiError, e.RefId)}".Trim());
				await AddOrUpdateActionItem(actionItem);
			}

			await ErrorHelper.ToastError(JS, e);

			// Rethrown so the caller still sees the failure after it has been displayed.
			throw;
		}
		catch (Exception e)
		{
			actionItem = UpdateActionItem(actionItem, MessageType.Danger, $"{errorMessagePrefix} {e.Message}");
			await AddOrUpdateActionItem(actionItem);
			await ErrorHelper.ToastError(JS, e);
			throw;
		}
		finally
		{
			ActionCompleted?.Invoke(this, EventArgs.Empty);
		}
	}


	/// <summary>
	/// Mutates and returns the same instance that the dictionary holds, and stamps the local time
	/// shown in the list.
	/// </summary>
	private BackgroundActionItem UpdateActionItem(
		BackgroundActionItem actionItem,
		MessageType messageType,
		string message)
	{
		actionItem.Type = messageType;
		actionItem.Message = message;
		actionItem.ActionTime = DateTime.Now;

		return actionItem;
	}

	private string GetAlertClass(MessageType type) =>
		type switch
		{
			MessageType.Info => "alert border-info bg-transparent text-info",
			MessageType.Success => "alert border-success bg-transparent text-success",
			MessageType.Warning => "alert border-warning bg-transparent text-warning",
			MessageType.Danger => "alert border-danger bg-transparent text-danger text-wrap text-break",
			_ => "alert border-secondary bg-transparent text-secondary"
		};

	/// <summary>
	/// Counts only Info items, i.e. actions still running; with three items of which one is Info,
	/// the badge shows 1.
	/// </summary>
	private int GetActiveItemsCount() =>
		_actionItems.Count(i => i.Value.Type == MessageType.Info);

	private async Task ShowWidgetControls()
	{
		await Bus.Publish(new BtnWidgetGridPushedEvent());
	}


	private void SetPamIconClass()
	{
		_pamIconClass = _pamData?.HasUserAccess == true ? "brilalin-lock-open" : "brilalin-lock";
	}

	/// <summary>
	/// Bus handlers here are async void, so failures are shown as a toast instead of being thrown.
	/// </summary>
	private async void OnPamRequestStatusUpdated(MessageArgs message)
	{
		try
		{
			await SetPamDataAsync();
			StateHasChanged();
		}
		catch (Exception ex)
		{
			await JsHelper.ToastError(
				JS,
				$"Error updating PAM request data after status update: {ex.Message}");
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		var activeItemsCount = GetActiveItemsCount();

		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", Class);

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "buttons-container");

		if (_isPAMDataLoaded && _pamData != null)
		{
			builder.OpenElement(4, "a");
			builder.AddAttribute(5, "href", UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, UserId, null, null, null));
			builder.AddAttribute(6, "class", "header-icon");

			builder.OpenElement(7, "i");
			builder.AddAttribute(8, "class", _pamIconClass);
			builder.CloseElement();

			// The pending badge is omitted when there are no pending requests.
			if (_pamData.AllPendingCount > 0)
			{
				builder.OpenElement(9, "span");
				builder.AddAttribute(10, "class", "header-icon-count");
				builder.AddContent(11, _pamData.AllPendingCount);
				builder.CloseElement();
			}

			builder.CloseElement();
		}

		if (_isWidgetGridSettingsVisible)
		{
			builder.OpenElement(12, "a");
			builder.AddAttribute(13, "href", "#");
			builder.AddAttribute(14, "class", "header-icon");
			// Stops the "#" href from navigating, so a click only publishes the widget-grid event.
			builder.AddEventPreventDefaultAttribute(15, "onclick", true);
			builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowWidgetControls));
			builder.AddMarkupContent(17, "<i class=\"brilalin-grid\"></i>");
			builder.CloseElement();
		}

		builder.OpenElement(18, "a");
		builder.AddAttribute(19, "href", "#");
		builder.AddAttribute(20, "class", "header-icon");
		builder.AddAttribute(21, "data-toggle", "dropdown");
		builder.AddAttribute(22, "title", $"You got {_actionItems.Count} notifications");

		builder.OpenElement(23, "i");
		builder.AddAttribute(24, "class", IconsService.Class(IconUi.Bell, IconSize.Large));
		builder.CloseElement();

		if (activeItemsCount > 0)
		{
			builder.OpenElement(25, "span");
			builder.AddAttribute(26, "class", "badge badge-icon");
			builder.AddContent(27, activeItemsCount);
			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(29, "div");
		builder.AddAttribute(30, "class", "dropdown-menu dropdown-menu-animated dropdown-xl");
		builder.AddAttribute(31, "style", "max-height: 500px;");

		builder.OpenElement(32, "div");
		builder.AddAttribute(33, "class", "dropdown-header bg-trans-gradient d-flex justify-content-center align-items-center rounded-top mb-2");
		builder.OpenElement(34, "h4");
		builder.AddAttribute(35, "class", "m-0 text-center color-white");
		builder.AddContent(36, activeItemsCount);
		builder.AddMarkupContent(37, " New Actions");
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(39, "div");
		builder.AddAttribute(40, "class", "custom-scroll h-100");
		builder.OpenElement(41, "ul");
		builder.AddAttribute(42, "class", "notification");

		// One list entry per stored item, in dictionary enumeration order, which is not guaranteed
		// to be insertion order.
		foreach (var actionItem in _actionItems)
		{
			builder.OpenElement(43, "li");
			builder.AddAttribute(44, "class", "unread");

			builder.OpenElement(45, "div");
			builder.AddAttribute(46, "class", $"{GetAlertClass(actionItem.Value.Type)} alert-dismissible fade show mb-1 mx-2");
			builder.AddAttribute(47, "role", "alert");

			builder.OpenElement(48, "div");
			builder.AddAttribute(49, "class", "d-flex");
			builder.OpenElement(50, "div");
			if (actionItem.Value.Message != null)
			{
				// Messages go through the sanitizer and are then emitted as raw markup, so HTML in
				// messages is rendered rather than escaped.
				builder.AddContent(51, (MarkupString)DefaultHtmlSanitizer.Sanitize(actionItem.Value.Message));
			}
			builder.CloseElement();
			builder.AddMarkupContent(53, "<button type=\"button\" class=\"close\" data-dismiss=\"alert\" aria-label=\"Close\"><span aria-hidden=\"true\">&times;</span></button>");
			builder.CloseElement();

			builder.OpenElement(55, "div");
			builder.AddAttribute(56, "class", "w-100 text-right font-weight-light mt-1 border-top");
			// "G" formats the action time as a general date and time in the current culture.
			builder.AddContent(57, $"{actionItem.Value.ActionTime:G}");
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}
}
