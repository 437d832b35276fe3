/*
 * Renders a check-in link in the header, with a check badge while the user is checked in, or
 * nothing at all when the check-in controller says the button should not show. The model is loaded
 * on initialisation and reloaded whenever a CheckInEvent arrives on the component bus. Each reload
 * triggers a re-render through StateHasChanged.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class CheckInButton : ComponentBase, IDisposable
{
    [Inject]
    private IconsService IconsService { get; set; } = null!;

    [Inject]
    private ICheckInController CheckInController { get; set; } = null!;

    [Inject]
    private ComponentBus Bus { get; set; } = null!;

    [Parameter]
    public string? Class { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    protected ButtonModel? Model { get; set; }

    private bool _disposed;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Model = await GetModel();
        // Dispose may run while GetModel is still awaited. Skipping the subscription then prevents
        // a handler from being registered after UnSubscribe has already run, which would leave the
        // disposed component subscribed.
        if (_disposed)
        {
            return;
        }
        Bus.Subscribe<CheckInEvent>(RefreshBadgeIcon);
    }

    public async Task RefreshBadgeIcon(MessageArgs message, CancellationToken ct)
    {
        Model = await GetModel();
        StateHasChanged();
    }

    public void Dispose()
    {
        _disposed = true;
        Bus.UnSubscribe<CheckInEvent>(RefreshBadgeIcon);
    }

    private async Task<ButtonModel?> GetModel()
    {
        var show = await CheckInController.ShowCheckInButton();
        if (!show)
        {
            // A null model is what makes BuildRenderTree emit nothing, so hiding the button needs
            // no separate flag.
            return null;
        }
        return await CheckInController.GetCheckInButtonModel();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model is null)
        {
            return;
        }
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "buttons-container");
        builder.OpenElement(4, "a");
        builder.AddAttribute(5, "class", "header-icon header-icon-checking");
        builder.AddAttribute(6, "title", Model.HintTitle);
        // UserId, read from the userId query parameter, is carried into the check-in link.
        builder.AddAttribute(7, "href", UrlInfo.BuildUrl(Control.CheckIn_Current, UserId, null, null, null));
        builder.OpenElement(8, "i");
        builder.AddAttribute(9, "class", IconsService.Class(IconUi.CheckIn, IconSize.Large));
        builder.CloseElement();
        // The badge uses sequence numbers 10 to 13 only inside this branch, so the render diff can
        // tell it apart when IsCheckedIn changes.
        if (Model.IsCheckedIn)
        {
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "badge badge-icon badge-checkin btn-primary");
            builder.OpenElement(12, "i");
            builder.AddAttribute(13, "class", IconsService.Class(IconUi.Check, IconSize.Large));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
