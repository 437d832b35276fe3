/*
 * Renders a localized back link whose click follows one of three paths. It runs the parent's
 * OnClick callback, or navigates to Url, or moves the browser one step back in its history.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class GoBack : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Parameter]
    public string? Url { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// A bound OnClick wins even when Url is also set. Url is used only when no callback is bound,
    /// and a null or empty Url falls back to the browser history through JS interop.
    /// </summary>
    private async Task HandleClick()
    {
        if (OnClick.HasDelegate)
        {
            await OnClick.InvokeAsync();
        }
        else
        {
            if (string.IsNullOrEmpty(Url))
            {
                await JS.InvokeVoidAsync("window.history.back");
            }
            else
            {
                NavigationManager.NavigateTo(Url);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Components.FormControls.LinkButton>(0);
        __builder.AddComponentParameter(1, "IconClass", (object)"far fa-angle-left fa-sm mr-2");
        __builder.AddComponentParameter(2, "Class", (object)"m-2 d-block");
        __builder.AddComponentParameter(3, "OnClick", (object)EventCallback.Factory.Create(this, HandleClick));
        // The link text is the localized "GoBack" entry looked up for this component type.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) => __builder2.AddContent(5, LocalizationHelper.Localize<Client.Shared.GoBack>(this, "GoBack"))));
        __builder.CloseComponent();
    }
}
