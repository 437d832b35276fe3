/*
 * Hosts a modal dialog with a form for a user verification request: an SMS verification checkbox,
 * a radio choice of where to send the request, and a reason text. The parent calls
 * OpenUserVerificationDialog, which fills the send-to choices and opens the modal. OK runs form
 * validation and, only when it passes, closes the modal and raises OnOkButtonClick. After that the
 * parent can read the entered values through GetUsersVerificationOptions. SetInProcess and
 * CloseDialog let the parent drive the modal while it acts on the request.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class UserVerificationDialog : ComponentBase
{
    [Inject]
    private IStringLocalizer<UserVerificationDialog> L { get; set; }

    [Inject]
    private ISystemController SystemController { get; set; }

    private ModalDialog _setUserVerificationParametersDialog;

    private EditForm _form;

    /// <summary>
    /// One instance lives as long as the component and is never reset, so values entered earlier
    /// are still there when the dialog is opened again.
    /// </summary>
    private UserVerificationRequestModel Model { get; init; } = new()
        { SimpleValidation = true };

    /// <summary>
    /// A sorted dictionary orders the radio items by the enum's key order, not by insertion order,
    /// and entries are only ever added or overwritten.
    /// </summary>
    private SortedDictionary<UserRequestType, string> RequestTypes { get; } = new();

    [Parameter]
    public EventCallback OnOkButtonClick { get; set; }

    [Parameter]
    public EventCallback OnCancelButtonClick { get; set; }

    public string RiskyUsersReason { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ModalDialog>(0);
        __builder.AddComponentParameter(1, "Title", (string)L["SetUserVerificationDialogTitle"]);
        __builder.AddComponentParameter(2, "Width", "600px");
        __builder.AddComponentParameter(3, "OkButtonCaption", (string)L["SendUserVerificationRequest"]);
        // The modal must not close itself on OK, because OnOkButtonClickInternal closes it only
        // after the form validates.
        __builder.AddComponentParameter(4, "CloseOnOk", false);
        __builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkButtonClickInternal));
        // Cancel goes straight to the parent's callback, with no validation here.
        __builder.AddComponentParameter(6, "OnCancelButtonClick", EventCallback.Factory.Create(this, OnCancelButtonClick));
        __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<EditForm>(8);
            __builder2.AddComponentParameter(9, "Model", Model);
            __builder2.AddAttribute(10, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => __builder3 =>
            {
                __builder3.OpenComponent<CheckBoxFor<bool>>(11);
                __builder3.AddComponentParameter(12, "For", (Expression<Func<bool>>)(() => Model.EnableSmsVerification));
                __builder3.AddComponentParameter(13, "Value", Model.EnableSmsVerification);
                // Each ValueChanged writes directly into Model, the same instance that
                // GetUsersVerificationOptions hands to the parent.
                __builder3.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.EnableSmsVerification = value));
                __builder3.CloseComponent();

                __builder3.OpenComponent<EditorWithLabel>(16);
                __builder3.AddComponentParameter(17, "Label", (string)L["SendTo"]);
                __builder3.AddAttribute(18, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<Radio<UserRequestType>>(19);
                    // RequestTypes is filled only by OpenUserVerificationDialog, so before the
                    // first opening the radio has no items.
                    __builder4.AddComponentParameter(20, "Items", RequestTypes);
                    __builder4.AddComponentParameter(21, "Inline", false);
                    __builder4.AddComponentParameter(22, "Class", "my-2");
                    __builder4.AddComponentParameter(23, "SelectedItem", Model.RequestType);
                    __builder4.AddComponentParameter(24, "SelectedItemChanged", EventCallback.Factory.Create<UserRequestType>(this, value => Model.RequestType = value));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();

                __builder3.OpenComponent<EditorWithLabelFor<string>>(26);
                __builder3.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => Model.Reason));
                __builder3.AddAttribute(28, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<TrailingIconWrapper>(29);
                    __builder4.AddComponentParameter(30, "IconClass", "fas fa-comment");
                    __builder4.AddAttribute(31, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<TextAreaInput>(32);
                        __builder5.AddComponentParameter(33, "Value", Model.Reason);
                        __builder5.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Reason = value));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            // Both references are set only after the first render, so OpenUserVerificationDialog,
            // CloseDialog and OK validation need the component to have rendered. SetInProcess
            // tolerates a missing modal through its null check.
            __builder2.AddComponentReferenceCapture(35, value => _form = (EditForm)value);
            __builder2.CloseComponent();
        }));
        __builder.AddComponentReferenceCapture(36, value => _setUserVerificationParametersDialog = (ModalDialog)value);
        __builder.CloseComponent();
    }

    public async Task OpenUserVerificationDialog()
    {
        // Indexer assignment instead of Add lets repeated openings overwrite the entries rather
        // than throw on a duplicate key.
        RequestTypes[UserRequestType.Email] = L["Email"];
        if (await SystemController.IsTwilioEnabled())
            RequestTypes[UserRequestType.Mobile] = L["Mobile"];
        // Re-render so the radio shows the new items before the modal opens.
        StateHasChanged();

        await _setUserVerificationParametersDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _setUserVerificationParametersDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        await _setUserVerificationParametersDialog.Close();
    }

    /// <summary>
    /// Pairs the resend-verification action with the live Model, so the result reflects what the
    /// form holds at the time of the call.
    /// </summary>
    public DoActionOptions GetUsersVerificationOptions()
    {
        return new()
        {
            SelectedAction = UserActionTypes.ResendUsersVerificationRequest,
            UsersVerificationOptions = Model
        };
    }

    private async Task OnOkButtonClickInternal()
    {
        if (await _form.Validate())
        {
            // The modal is closed before the parent's handler runs. When validation fails, neither
            // step happens and the dialog stays open.
            await _setUserVerificationParametersDialog.Close();
            await OnOkButtonClick.InvokeAsync();
        }
    }
}
