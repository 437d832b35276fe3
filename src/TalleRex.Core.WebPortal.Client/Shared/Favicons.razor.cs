/*
 * Keeps the browser favicon and description in line with the branding policy by calling the
 * updateFavicons JavaScript function. The policy in CommonVariables is applied after the first
 * render, and each BrandingPolicyUpdatedEvent on the component bus applies the policy it carries.
 * Any exception from building the values or from the JavaScript call is caught and written to the
 * console.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class Favicons : ComponentBase, IDisposable, IAsyncDisposable
{
    [Inject]
    protected CommonVariables Common { get; set; } = null!;

    [Inject]
    protected ComponentBus Bus { get; set; } = null!;

    [Inject]
    protected IInnerJS<Favicons> InnerJS { get; set; } = null!;

    protected override void OnInitialized()
    {
        Bus.Subscribe<BrandingPolicyUpdatedEvent>(OnBackgroundColorUpdated);
        base.OnInitialized();
    }

    private async Task OnBackgroundColorUpdated(MessageArgs message, CancellationToken ct)
    {
        var args = message.GetMessage<BrandingPolicyUpdatedEvent>();
        await UpdateBrandingPolicy(args.BrandingPolicy);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await UpdateBrandingPolicy(Common.BrandingPolicy);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task UpdateBrandingPolicy(BrandingPolicy? policy)
    {
        try
        {
            // A missing policy or an empty FaviconUrl falls back to the bundled image.
            var faviconUrl = !string.IsNullOrEmpty(policy?.FaviconUrl) ?
                policy.FaviconUrl : "./img/favicon-194x194.png";

            // The localized Description format receives the company name, which is null when there
            // is no policy; the result is trimmed.
            var description = LocalizationHelper.LocalizeFormat(this, "Description", policy?.CompanyName).Trim();
            await InnerJS.InnerInvokeVoidAsync("updateFavicons", faviconUrl, description);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error updating favicons: {ex}");
        }
    }

    public void Dispose()
    {
        Bus.UnSubscribe<BrandingPolicyUpdatedEvent>(OnBackgroundColorUpdated);
    }

    /// <summary>
    /// Disposes the JavaScript wrapper first, then unsubscribes from the bus through Dispose.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await InnerJS.DisposeAsync();
        Dispose();
    }
}
