/*
 * After the first render, sends the current branding policy to a JavaScript updateFavicons
 * function. It passes a favicon URL (the policy's, or the bundled default when the policy has
 * none), a localized description containing the company name, and an Apple touch icon endpoint
 * when one is configured. Any failure is written to the error console and does not reach the
 * renderer.
 */
using System.Collections.Concurrent;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class Favicons : ComponentBase, IAsyncDisposable
{
	[Inject] protected CommonVariables Common { get; set; }
	[Inject] protected ComponentBus Bus { get; set; }
	[Inject] protected IInnerJS<Favicons> InnerJS { get; set; }

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			// Runs only once, so a branding policy that changes later is not sent again by this
			// component.
			await UpdateBrandingPolicy(Common.BrandingPolicy);
		}

		await base.OnAfterRenderAsync(firstRender);
	}

	private async Task UpdateBrandingPolicy(BrandingPolicy? policy)
	{
		try
		{
			var faviconUrl = !string.IsNullOrEmpty(policy?.FaviconUrl)
				? policy.FaviconUrl
				: "./img/favicon-194x194.png";
			var description = LocalizationHelper.LocalizeFormat(this, "Description", new object?[] { policy?.CompanyName }).Trim();
			// When the policy holds an icon, the browser receives the fixed endpoint path, not the
			// stored value.
			var appleTouchIconUrl = string.IsNullOrEmpty(policy?.AppleTouchIconWebDav) ? null : "/api/auth/AppleTouchIcon";

			// Update favicons
			await InnerJS.InnerInvokeVoidAsync("updateFavicons", faviconUrl, description, appleTouchIconUrl);
		}
		catch (Exception ex)
		{
			Console.Error.WriteLine($"Error updating favicons: {ex}");
		}
	}

	public async ValueTask DisposeAsync()
	{
		// Releases the JavaScript interop wrapper when the component leaves the render tree.
		await InnerJS.DisposeAsync();
	}
}
