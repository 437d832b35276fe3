/*
 * Code behind a global search box. Setting TextInternal cancels any request in flight, marks the
 * search as running and hands DoSearchAsync to a debounce dispatcher with a 500 ms delay.
 * DoSearchAsync then queries the search controller through a cancellable proxy. JavaScript helpers
 * pick the selected row for the arrow keys and return the target URL for Enter, which NavigateTo
 * follows. Focus shows the results and flags a width update that runs after the next render in one
 * view mode.
 */
using System.Threading;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers;
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Client.Shared;

public partial class GlobalSearch
{
	/// <summary>
	/// Static, so every instance of the component shares these results; it is set to null when the
	/// trimmed query is empty.
	/// </summary>
	protected static TalleRex.Core.WebPortal.Dto.GlobalSearch.SearchResultGroup[] SearchResults { get; set; }

	[Inject]
	NavigationManager Nav { get; set; }

	[Inject]
	global::Microsoft.Extensions.Localization.IStringLocalizer<GlobalSearch> Loc { get; set; }

	[Inject]
	IInnerJS<GlobalSearch> Js { get; set; }

	[Inject]
	global::TalleRex.Core.WebPortal.Controllers.IGlobalSearchController Search { get; set; }

	protected static string _text { get; set; }
	private DebounceDispatcher _debounceDispatcher = new DebounceDispatcher();
	private const int DebounceDelay = 500;
	private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
	protected int SelectedRow { get; set; } = 0;
	protected bool IsResultsShown { get; set; } = false;
	protected bool IsArrowKeyDown { get; set; } = false;
	bool _shouldPreventDefault = false;
	bool _shouldResizeSearchResults = false;

	private object _lockObject = new object();

	private bool _isSearchRunning = false;
	public bool IsSearchRunning {
		get => _isSearchRunning;
		set{
			if (_isSearchRunning != value)
			{
				_isSearchRunning = value;
				StateHasChanged();
			}
		}
	}

	private void ClearClick()
	{
		TextInternal = "";
	}

	[CascadingParameter]
	public ViewMode ViewMode { get; set; }

	/// <summary>
	/// The injected controller must also implement ICancellableProxy, or this cast throws
	/// InvalidCastException on the first search.
	/// </summary>
	private ICancellableProxy<IGlobalSearchController> SearchCancelProxy => (ICancellableProxy<IGlobalSearchController>)Search;

	private string TextInternal
	{
		get => _text;
		set
		{
			// The lock makes the equality check, cancellation and debounce registration one unit
			// when setters overlap.
			lock (_lockObject) {

			if (_text == value)
				return;

				_text = value;

				CancelSearch();

				SelectedRow = 0;
				IsSearchRunning = true;
				// The closure captures this call's value, so the search uses that text trimmed,
				// with null treated as empty; InvokeAsync runs it on the component's renderer
				// context.
				_debounceDispatcher.Debounce(
					DebounceDelay, async () =>
					{
						await InvokeAsync(
							async () =>
							{
								await DoSearchAsync(value?.Trim() ?? "");
							}
						);
					});
			}
		}
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);

		if (_shouldResizeSearchResults)
		{
			// The flag is cleared before the JavaScript call, so the width update runs once per
			// focus and not on every render.
			_shouldResizeSearchResults = false;

			if (ViewModeHelper.GetIsVw(ViewMode))
			{
				await Js.InnerInvokeVoidAsync("updateSearchResultsWidth");
			}
		}
	}

	protected async Task OnFocus(FocusEventArgs args)
	{
		IsResultsShown = true;
		_shouldResizeSearchResults = true;
		await Task.CompletedTask;
	}

	protected async Task OnFocusOut(FocusEventArgs args)
	{
		// If focus is lost while an arrow key is being handled, the results stay open and the
		// selection is kept.
		if (!IsArrowKeyDown)
		{
			if (SelectedRow == 1)
			{
				await Js.InnerInvokeVoidAsync("enableKeyScroll");
			}
			IsResultsShown = false;
			SelectedRow = 0;
		}
		await Task.CompletedTask;
	}

	protected async Task OnKeyDown(KeyboardEventArgs args)
	{
		switch (args.Key)
		{
			case "ArrowDown":
			case "ArrowUp":
				{
					IsArrowKeyDown = true;
					// The JavaScript function gets the key and the current row and returns the new
					// selected row index.
					SelectedRow = await Js.InnerInvokeAsync<int>("searchNavigation", args.Key, SelectedRow);						
					break;
				}
			case "Enter":
				{
					_shouldPreventDefault = true;
					// NavigateTo ignores null, so a null URL from JavaScript leaves the page and
					// results unchanged.
					NavigateTo(await Js.InnerInvokeAsync<string>("RedirectionByUrl", SelectedRow));					
					break;
				}
			default:
				{
					_shouldPreventDefault = false;
					await Js.InnerInvokeVoidAsync("inputFocus");
					break;
				}
		}

		// Reset after every key, including Enter and other keys.
		IsArrowKeyDown = false;
	}

	protected void NavigateTo(string url)
	{
		if (url == null)
			return;

		IsResultsShown = false;
		NavigationManagerHelper.RedirectTo(Nav, url);
	}

	protected async Task DoSearchAsync(string text)
	{
		IsSearchRunning = true;
		try
		{
			if (text.Length > 0)
			{
				// Cancelling the token surfaces here as OperationCanceledException.
				SearchResults = await SearchCancelProxy.Cancellable(x => x.Search(text), _cancellationTokenSource.Token);
			}
			else
			{
				SearchResults = null;
			}

			IsSearchRunning = false;
		}
		catch (OperationCanceledException)
		{
			// IsSearchRunning is not reset here, because cancellation comes from a newer text
			// change that already set it to true.
			return;
		}
		catch (Exception ex)
		{
			// Other failures are shown as a toast, and the previous SearchResults stay in place.
			await ErrorHelper.ToastError(Js, ex);
			IsSearchRunning = false;
		}
	}

	public async ValueTask DisposeAsync()
	{
		await Js.DisposeAsync();
	}

	/// <summary>
	/// Cancel the running task
	/// </summary>
	public void CancelSearch()
	{
		// The new source is created before the old one is cancelled, so the next search always
		// gets a token that this cancellation does not affect.
		CancellationTokenSource oldCancellationTokenSource = _cancellationTokenSource;
		_cancellationTokenSource = new CancellationTokenSource();
		oldCancellationTokenSource.Cancel();
		oldCancellationTokenSource.Dispose();
	}
}
