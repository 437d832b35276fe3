/*
 * A reusable confirmation dialog tied to an enum value that names an operation. OpenModal stores
 * that value and opens the dialog, the message text is formatted with the localized name of the
 * value, and OK sends the stored value back through OkAction. The dialog reference is captured
 * during rendering, so OpenModal works only after the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public class ConfirmModal<T> : ComponentBase where T : struct, Enum
{
    private ModalDialog? _modal;
    /// <summary>
    /// The operation waiting for confirmation; it holds the enum's default until OpenModal sets it.
    /// </summary>
    private T _state;

    [Parameter]
    public EventCallback<T> OkAction { get; set; }

    public async Task OpenModal(T state)
    {
        _state = state;

        // If the dialog has not rendered yet, the awaited expression is null and awaiting it
        // throws.
        await _modal?.OpenDialog()!;
    }

    private async Task OkButtonClick()
    {
        // The value stored by the latest OpenModal call is returned, so a caller can reuse one
        // instance for different operations.
        await OkAction.InvokeAsync(_state);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "OnOkButtonClick", EventCallback.Factory.Create(this, OkButtonClick));
        builder.AddComponentParameter(2, "OkButtonCaption", LocalizationHelper.Localize<ConfirmModal<T>>(this, "Confirm"));
        builder.AddAttribute(3, "Header", (RenderFragment)(headerBuilder =>
            headerBuilder.AddContent(4, LocalizationHelper.Localize<ConfirmModal<T>>(this, "ConfirmOperation"))));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(6, "p");
            // The enum value is localized on its own and then placed into the localized "Message"
            // format string.
            contentBuilder.AddContent(7, LocalizationHelper.LocalizeFormat<ConfirmModal<T>>(this, "Message", LocalizationHelper.Localize<T>(_state)));
            contentBuilder.CloseElement();
        }));
        builder.AddComponentReferenceCapture(8, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }
}
