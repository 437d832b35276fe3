/*
 * Reports a page view to Google Analytics for the first page once the component has rendered, and
 * again on every later location change. The reported path is base-relative and passed through
 * AnalyticsUrlHelper. The title is the name of the public Urls field whose value matches the
 * current path. A failure at any step shows an error toast instead of escaping.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client;

public class NavigationTracker : ComponentBase, IDisposable
{
	[Inject] private NavigationManager Navigation { get; set; }
	[Inject] private GoogleAnalyticsService AnalyticsService { get; set; }
	[Inject] private AuthStateProvider AuthStateProvider { get; set; }
	[Inject] private IJSRuntime Js { get; set; }
	private Dictionary<string, string>? _urlPageTitleMap;

	protected override async Task OnInitializedAsync()
	{
		// This subscription holds a reference to the component until Dispose removes it.
		Navigation.LocationChanged += OnLocationChanged;
		await base.OnInitializedAsync();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			await TrackCurrentPageAsync();
		}
	}

	private async void OnLocationChanged(object? sender, LocationChangedEventArgs e)
	{
		await TrackCurrentPageAsync();
	}

	private async Task TrackCurrentPageAsync()
	{
		try
		{
			var uri = Navigation.ToBaseRelativePath(Navigation.Uri);
			uri = AnalyticsUrlHelper.SanitizePath(uri);
			
			// Built once on first use: each public field of Urls becomes field name to field value
			// as text.
			_urlPageTitleMap ??= typeof(Urls)
				.GetFields()
				.ToDictionary(x => x.Name, y => $"{y.GetValue(null)}");

			var user = await AuthStateProvider.GetCurrentUser();
			await AnalyticsService.TrackPageView(uri, Navigation.BaseUri + uri, GetPageTitle(Navigation.Uri), user?.AccountId);
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex, null, 5000);
		}
	}

	private string GetPageTitle(string path)
	{
		var uri = new Uri(path);
		if (string.IsNullOrWhiteSpace(uri.AbsolutePath) || uri.AbsolutePath == "/")
		{
			return "Home";
		}

		if (_urlPageTitleMap != null)
			foreach (var item in _urlPageTitleMap)
			{
				// Both sides lose leading slashes and are compared case-insensitively, so
				// "/Account/Edit" matches a value of "account/edit". The first match in dictionary
				// order wins.
				if (string.Equals(uri.AbsolutePath.TrimStart('/'), item.Value.TrimStart('/'), StringComparison.InvariantCultureIgnoreCase))
				{
					return item.Key;
				}
			}

		return "Not found page title";
	}

	public void Dispose()
	{
		Navigation.LocationChanged -= OnLocationChanged;
	}
}
