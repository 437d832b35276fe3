/*
 * Shows a password reset request form for the bound Model, or a spinner while Model is null. A
 * valid submit runs HandleSubmitAsync, which marks the component as sending, awaits the parent's
 * OnSubmit, shows a localized email or SMS confirmation toast and can then navigate to
 * RedirectToOnSend. The sending flag drives the submit button's loading state, and a finally block
 * clears it whatever the outcome.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.ResetPasswordRequest;

public class ResetPasswordRequest : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    public UserRequestModel Model { get; set; }

    [Parameter]
    public required Func<Task> OnSubmit { get; set; }

    [Parameter]
    public string RedirectToOnSend { get; set; }

    //Sending Control
    private bool _isSending = false;

    /// <summary>
    /// If OnSubmit throws, the toast and redirect are skipped and the exception propagates, but the
    /// finally block still resets the flag and re-renders.
    /// </summary>
    private async Task HandleSubmitAsync()
    {
        try
        {
            _isSending = true;

            await OnSubmit.Invoke();

            // Any request type other than ResetPasswordByEmail gets the SMS message.
            var message = Model.RequestType == UserRequestType.ResetPasswordByEmail
                ? LocalizationHelper.Localize(this, "EmailIsSent")
                : LocalizationHelper.Localize(this, "SmsIsSent");

            await JsHelper.ToastSuccess(Js, message);

            // Only null skips navigation; an empty string is still passed to NavigateTo.
            if (RedirectToOnSend != null)
                NavigationManager.NavigateTo(RedirectToOnSend);
        }
        finally
        {
            _isSending = false;
            // InvokeAsync runs StateHasChanged through the component's dispatcher, so the button
            // leaves its loading state once the awaited work is done.
            await InvokeAsync(StateHasChanged);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "OnValidSubmit",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmitAsync));
            builder.AddAttribute(3, "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => content =>
                {
                    content.OpenComponent<UserRequestParameters>(4);
                    content.AddComponentParameter(5, "Model", Model);
                    content.AddComponentParameter(6, "ModelChanged",
                        EventCallback.Factory.Create<UserRequestModel>(this, value => { Model = value; }));
                    content.CloseComponent();

                    content.OpenComponent<Button>(8);
                    content.AddComponentParameter(9, "Type", ButtonType.Submit);
                    content.AddComponentParameter(10, "Style", ButtonStyle.Primary);
                    content.AddComponentParameter(11, "IconClass", "far fa-paper-plane");
                    // The flag is read at render time, so the button shows loading only when a
                    // render happens while _isSending is true.
                    content.AddComponentParameter(12, "IsLoading", _isSending);
                    content.AddAttribute(13, "ChildContent", (RenderFragment)(label =>
                        label.AddContent(14, LocalizationHelper.Localize(this, "SendRequest"))));
                    content.CloseComponent();
                }));
            builder.CloseComponent();
            // Returning here keeps the spinner from being rendered alongside the form.
            return;
        }

        builder.OpenComponent<Spinner>(15);
        builder.CloseComponent();
    }
}
