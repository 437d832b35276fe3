#pragma warning disable CS1998
namespace TalleRex.Core.WebDavPortal.Client
{
    using TalleRex.Core.WebDavPortal.Client.Helpers;
    using TalleRex.Core.WebDavPortal.Client.Services;
    using TalleRex.Core.WebDavPortal.Controllers;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Components;

    public partial class ChatBeacon
	{
		private bool _injected;
		private string? _injectedForUser;

		[Inject]
		private IAuthController Auth { get; set; } = null!;

		[Inject]
		private AuthStateProvider AuthStateProvider { get; set; } = null!;

		[Inject]
		private NavigationManager Navigation { get; set; } = null!;

		[Inject]
		private IRazorInnerJS<ChatBeacon> InnerJS { get; set; } = null!;

		[Inject]
		private IJSRuntime Js { get; set; } = null!;

		protected override void OnInitialized()
		{
			Navigation.LocationChanged += OnLocationChanged;
		}

		protected override async Task OnAfterRenderAsync(Boolean firstRender)
		{
			if (firstRender)
			{
				// JS interop is only usable after the first render, so the first injection waits
				// until here.
				await RefreshAsync();
			}
		}

		/// <summary>
		/// Event handlers must return void; RefreshAsync catches its own exceptions, so none escape
		/// here.
		/// </summary>
		private async void OnLocationChanged(Object? sender, LocationChangedEventArgs e)
		{
			await RefreshAsync();
		}

		/// <summary>
		/// Injects the embed script if not already injected for the current user. Runs on every
		/// navigation so the beacon appears once Blazor's auth state has resolved a real user,
		/// without needing a full page reload.
		/// </summary>
		private async Task RefreshAsync()
		{
			try
			{
				var currentUser = await AuthStateProvider.GetCurrentUser();
				// Anonymous users map to a null key, so signing in or out changes the key and
				// triggers a fresh injection.
				var userKey = currentUser.IsAuthenticated ? currentUser.UserName : null;

				// Already injected for the same user -> nothing to do
				if (_injected && userKey == _injectedForUser)
				{
					return;
				}

				var script = await Auth.GetChatBeaconScript();
				await InnerJS.InnerInvokeVoidAsync("inject", script);

				// These flags are set only after injection succeeds, so a failure is retried on
				// the next navigation.
				_injected = true;
				_injectedForUser = userKey;
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}
		}

		public async ValueTask DisposeAsync()
		{
			// Unsubscribe before disposing the JS wrapper so a late navigation cannot call into a
			// disposed module.
			Navigation.LocationChanged -= OnLocationChanged;
			await InnerJS.DisposeAsync();
		}
	}
}
