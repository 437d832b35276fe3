/*
 * Shows a spinner while a domain is still being created. Initialization fetches the status once
 * and then starts a loop that re-queries it every five seconds while it stays Pending. When the
 * status changes, the loop triggers a re-render that removes the spinner.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Components;

public class PendingDomainAction : ComponentBase
{
    //Parameters to build this

    [Parameter]
    public int DomainId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        domainStatus = await DomainService.GetDomainStatus(DomainId);
        // Not awaited, so initialization finishes and the spinner renders while polling continues
        // in the background.
        PollStatusAsync();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (domainStatus == DomainStatusUi.Pending)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.AddComponentParameter(1, "CustomLabel", (string)((global::Microsoft.Extensions.Localization.IStringLocalizer)Loc)["DomainCreationInProgress"]);
            __builder.CloseComponent();
        }
    }

    private async Task PollStatusAsync()
    {
        // A null or non-Pending initial status skips the loop. Otherwise the first check happens
        // immediately, without waiting.
        while (domainStatus == DomainStatusUi.Pending)
        {
            try
            {
                domainStatus = await DomainService.GetDomainStatus(DomainId);
            }
            catch (Exception ex)
            {
                // A failed query shows a toast and stops polling; domainStatus keeps its last
                // value.
                await ErrorHelper.ToastError(JS, ex);
                break;
            }
            if (domainStatus != DomainStatusUi.Pending)
            {
                // InvokeAsync runs the re-render on the renderer's context, since this loop runs
                // outside a lifecycle method.
                await InvokeAsync(StateHasChanged);
                break;
            }
            await Task.Delay(TimeSpan.FromSeconds(5));
        }
    }

    private DomainStatusUi? domainStatus;

    [Inject]
    private IJSRuntime JS { set; get; } = default!;

    [Inject]
    private IDomainController DomainService { set; get; } = default!;

    [Inject]
    private IStringLocalizer<PendingDomainAction> Loc { get; set; } = default!;
}
