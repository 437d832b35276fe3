/*
 * Code-behind for a modal that shows a payment profile: Open records the profile id, re-renders
 * and opens the dialog; Save shows a success toast and then exits; Exit closes the dialog and
 * notifies the parent through PaymentProfileSaved.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

public partial class PaymentProfileModal
{
    private int _profileId;
    private ModalDialog _modal;

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public EventCallback PaymentProfileSaved { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject] protected IJSRuntime Js { get; set; }

    public async Task Open(int id)
    {
        _profileId = id;

        // Re-rendering before the dialog opens lets it show the newly set id.
        StateHasChanged();

        await _modal.OpenDialog();
    }

    private async Task Save()
    {
        await JsHelper.ToastSuccess(Js);

        await Exit();
    }

    private async Task Exit()
    {
        // With no dialog reference, closing is skipped, but the parent is still notified below.
        if (_modal != null)
        {
            await _modal.Close();
        }

        // Skipping invocation when no handler is bound avoids a needless call.
        if (PaymentProfileSaved.HasDelegate)
        {
            await PaymentProfileSaved.InvokeAsync();
        }
    }
}
