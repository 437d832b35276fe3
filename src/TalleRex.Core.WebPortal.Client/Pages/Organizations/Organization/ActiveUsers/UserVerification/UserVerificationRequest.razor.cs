/*
 * Edits and sends a user verification request. The two checkboxes bind straight to Model. The
 * contact fields are edited in a separate UserRequestModel copy, which is rebuilt from Model on
 * every parameter set and handled by the UserRequestParameters child. On submit the copy's values
 * are trimmed and written back into Model, and Model is validated through the captured EditForm.
 * If it is valid, the parent's OnSubmit runs, then a localized toast shows and the page navigates.
 * _isSending puts the submit button into its loading state for the duration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.UserVerification;

public class UserVerificationRequest : ComponentBase
{
    /// <summary>
    /// True only while HandleSubmitAsync runs, and passed to the submit button's IsLoading.
    /// </summary>
    private bool _isSending;
    /// <summary>
    /// Set by the reference capture once the form has rendered; HandleSubmitAsync reads it, and
    /// that handler can only be reached from the rendered form.
    /// </summary>
    private EditForm _form;
    
    [Inject] 
    public IJSRuntime Js { get; set; }
    
    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    public UserVerificationRequestModel Model { get; set; }

    [Parameter]
    public required Func<Task> OnSubmit { get; set; }
    
    [Parameter]
    public string RedirectToOnSend { get; set; }

    /// <summary>
    /// Separate copy of the contact fields, so edits in the child reach Model only on submit.
    /// </summary>
    private UserRequestModel UserRequestModel { get; set; }

    protected override void OnParametersSet()
    {
        // Rebuilt on each parameter set, which replaces the copy, together with any edits made in
        // it, with Model's current values.
        UserRequestModel = new UserRequestModel()
        {
            RequestType = Model.RequestType,
            DisplayName = Model.DisplayName,
            Email = Model.Email,
            Mobile = Model.Mobile,
            CountryCode = Model.CountryCode,
            SaveAsMobile = Model.SaveAsMobile,
            Reason = Model.Reason
        };
        
        base.OnParametersSet();
    }

    private async Task HandleSubmitAsync()
    {
        try
        {
            _isSending = true;

            Model.DisplayName = UserRequestModel.DisplayName.Trim();
            Model.Email = UserRequestModel.Email.Trim();
            Model.Mobile = UserRequestModel.Mobile.Trim();
            Model.CountryCode = UserRequestModel.CountryCode.Trim();
            Model.Reason = UserRequestModel.Reason?.Trim();
            Model.SaveAsMobile = UserRequestModel.SaveAsMobile;
            Model.RequestType = UserRequestModel.RequestType;

            // Validation runs after the copy-back and checks Model, the form's model, so it sees
            // the trimmed values; if it fails, nothing is sent and only the finally block runs.
            if (await _form.Validate())
            {
                await OnSubmit();

                // Any request type other than Email gets the SMS message.
                var messageKey = UserRequestModel.RequestType == UserRequestType.Email ? "EmailIsSent" : "SmsIsSent";
                var message = LocalizationHelper.Localize<UserVerificationRequest>(this, key: messageKey);
                
                await JsHelper.ToastSuccess(Js, message);
                
                // A null RedirectToOnSend leaves the user on this page after the toast.
                if (RedirectToOnSend != null)
                {
                    NavigationManager.NavigateTo(RedirectToOnSend);
                }
            }
        }
        finally
        {
            // Resets the flag even when OnSubmit or validation throws, though the exception still
            // propagates; InvokeAsync(StateHasChanged) then re-renders to clear the loading state.
            _isSending = false;

            await InvokeAsync(StateHasChanged);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", (object)Model);
            // A parameterless handler is adapted to EditContext, so the context the form passes in
            // is ignored.
            builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmitAsync));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
            {
                form.OpenComponent<CheckBoxFor<bool>>(4);
                form.AddComponentParameter(5, "For", (Expression<Func<bool>>)(() => Model.EnableSmsVerification));
                form.AddComponentParameter(6, "Value", Model.EnableSmsVerification);
                // The checkbox writes straight into Model, not into the copy.
                form.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.EnableSmsVerification = value));
                form.CloseComponent();

                form.OpenComponent<CheckBoxFor<bool>>(8);
                form.AddComponentParameter(9, "For", (Expression<Func<bool>>)(() => Model.AllowVerifiedId));
                // Disabled when CanOfferVerifiedId is false, while the current value stays
                // visible.
                form.AddComponentParameter(10, "Disabled", !Model.CanOfferVerifiedId);
                form.AddComponentParameter(11, "Hint", LocalizationHelper.Localize<UserVerificationRequest>(this, key: "AllowVerifiedIdHint"));
                form.AddComponentParameter(12, "Value", Model.AllowVerifiedId);
                form.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.AllowVerifiedId = value));
                form.CloseComponent();

                form.OpenComponent<UserRequestParameters>(14);
                form.AddComponentParameter(15, "Model", UserRequestModel);
                // The child can replace the copy as a whole, and the new instance is what
                // HandleSubmitAsync reads.
                form.AddComponentParameter(16, "ModelChanged", EventCallback.Factory.Create<UserRequestModel>(this, value => UserRequestModel = value));
                form.CloseComponent();

                form.OpenComponent<CustomValidationSummary>(17);
                form.CloseComponent();

                form.OpenComponent<Button>(18);
                form.AddComponentParameter(19, "Type", ButtonType.Submit);
                form.AddComponentParameter(20, "Style", ButtonStyle.Primary);
                form.AddComponentParameter(21, "IconClass", "far fa-paper-plane");
                form.AddComponentParameter(22, "IsLoading", _isSending);
                form.AddComponentParameter(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, LocalizationHelper.Localize<UserVerificationRequest>(this, key: "SendRequest"))));
                form.CloseComponent();
            }));
            // Captures the EditForm so that HandleSubmitAsync can call Validate on it.
            builder.AddComponentReferenceCapture(25, value => _form = (EditForm)value);
            builder.CloseComponent();
        }
        else
        {
            // A null Model renders only a spinner, with no form and no submit path.
            builder.OpenComponent<Spinner>(26);
            builder.CloseComponent();
        }
    }
}
