/*
 * A page that navigates to the redirectUrl query value, but only when that value resolves to an
 * address under the app's base. Any other value, or a missing one, leads to the base itself.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Shared;

[Microsoft.AspNetCore.Components.Layout(typeof(MainLayout))]
[Route("/redirect-to")]
public class RedirectTo : ComponentBase
{
    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Parameter, SupplyParameterFromQuery(Name = "redirectUrl")]
    public string? RedirectUrl { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        NavigationManager.NavigateTo(GetLocalTarget(RedirectUrl), replace: false, forceLoad: false);
    }

    /// <summary>
    /// Relative values resolve against the base, so "users/1" stays inside it and is returned. An
    /// absolute address on another host fails IsBaseOf and falls back to the base.
    /// </summary>
    private string GetLocalTarget(string? redirectUrl)
    {
        var baseUri = new Uri(NavigationManager.BaseUri);
        if (!string.IsNullOrEmpty(redirectUrl)
            && Uri.TryCreate(baseUri, redirectUrl, out var target)
            && baseUri.IsBaseOf(target))
        {
            return target.AbsoluteUri;
        }
        return baseUri.AbsoluteUri;
    }
}
