/*
 * Renders a modal form for inviting a guest user to an Azure organization item and sends the
 * invite through the injected guest-users controller. A caller invokes OpenDialog, which resets
 * the model and starts a new dialog session before showing the modal. The form's valid submit runs
 * AddNewClick, which copies the model into a request, awaits InviteGuestUser, raises OnSave with
 * the name and email, shows a success toast and closes the dialog. _dialogSessionVersion is shared
 * state: opening, cancelling and an idle close increment it, and an in-flight save compares it
 * after every await so a stale save stops early. _isSaving disables the inputs and both buttons
 * while a request runs.
 */
#pragma warning disable 436
#pragma warning disable IDE0005

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.InputGroup;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

public class AddNewGuestUser : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildDialog, so it stays null until the component has
    /// rendered once and OpenDialog relies on that first render.
    /// </summary>
    private ModalDialog _addNewDialogRef;
    /// <summary>
    /// Identifies the current dialog session; AddNewClick captures it before its awaits and treats
    /// any later mismatch as the dialog having been closed or reopened.
    /// </summary>
    private int _dialogSessionVersion;
    /// <summary>
    /// True while an invite request is in flight; it drives Disabled on every input and button and
    /// IsLoading on Invite, and it stops OnDialogClosed from invalidating the running save's
    /// session.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Bound to the EditForm and replaced on every OpenDialog, so values typed in an earlier
    /// session never carry over.
    /// </summary>
    private InviteGuestUserUi _addNewModel = new InviteGuestUserUi();

    [Inject]
    IJSRuntime Js { get; set; }
    [Inject]
    IAzureGuestUsersController GuestUsersController { get; set; }

    [Parameter]
    public EventCallback<GuestUserUi> OnSave { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Bumping the version first makes any save still running from a previous session ignore its
    /// own completion.
    /// </summary>
    public async Task OpenDialog()
    {
        _dialogSessionVersion++;
        _addNewModel = CreateEmptyModel();
        _isSaving = false;
        // Rendering and yielding before opening lets the modal appear with the fresh empty model
        // instead of the previous values.
        StateHasChanged();
        await Task.Yield();
        await _addNewDialogRef.OpenDialog();
    }

    /// <summary>
    /// Runs only after EditForm validation succeeds; the captured sessionVersion and orgItemId keep
    /// later checks and the request tied to the state at submit time.
    /// </summary>
    private async Task AddNewClick()
    {
        var sessionVersion = _dialogSessionVersion;
        var orgItemId = OrgItemId;
        // A copy is sent so edits made during the await change neither the request nor the OnSave
        // payload. With the checkbox off, ExpirationTimeInDays goes out as null even if 30 was
        // typed before unchecking.
        var request = new InviteGuestUserUi
        {
            EmailAddress = _addNewModel.EmailAddress,
            DisplayName = _addNewModel.DisplayName,
            InviteMessage = _addNewModel.InviteMessage,
            IsExpirationDefined = _addNewModel.IsExpirationDefined,
            ExpirationTimeInDays = _addNewModel.IsExpirationDefined ? _addNewModel.ExpirationTimeInDays : null
        };

        _isSaving = true;
        try
        {
            await GuestUsersController.InviteGuestUser(orgItemId, request);
            // Closed or reopened during the request: the invite was already sent, but OnSave, the
            // toast and the close are all skipped.
            if (sessionVersion != _dialogSessionVersion)
                return;

            await OnSave.InvokeAsync(new GuestUserUi
            {
                DisplayName = request.DisplayName,
                EmailAddress = request.EmailAddress
            });

            // The parent's OnSave handler is awaited and may itself close or reopen the dialog, so
            // the session is checked again.
            if (sessionVersion != _dialogSessionVersion)
                return;

            await JsHelper.ToastSuccess(Js, this.Localize("InviteSuccess"));
            // Checked once more because the toast call is also an await.
            if (sessionVersion == _dialogSessionVersion)
                await CloseDialogAsync();
        }
        catch (System.Exception ex)
        {
            // Failures are toasted only for the current session and leave the dialog open with its
            // values, so the user can resubmit; stale failures are dropped silently.
            if (sessionVersion == _dialogSessionVersion)
                await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Only the owning session clears the flag; a newer session was already reset by
            // OpenDialog or InvalidateDialogSession.
            if (sessionVersion == _dialogSessionVersion)
                _isSaving = false;
        }
    }

    /// <summary>
    /// Invalidates before closing so a save still awaiting will stop at its next check; used by
    /// both Cancel and a successful save.
    /// </summary>
    private Task CloseDialogAsync()
    {
        InvalidateDialogSession();
        return _addNewDialogRef.Close();
    }

    /// <summary>
    /// Wired to the modal's OnClosed. While a save runs the session is kept so the save can still
    /// finish and report; a close from CloseDialogAsync has already invalidated it.
    /// </summary>
    private Task OnDialogClosed()
    {
        if (!_isSaving)
            InvalidateDialogSession();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Increments the session counter and clears the saving flag in one step, so any pending save
    /// sees a mismatch and no control stays disabled.
    /// </summary>
    private void InvalidateDialogSession()
    {
        _dialogSessionVersion++;
        _isSaving = false;
    }

    /// <summary>
    /// Expiration starts unchecked, which also hides the days editor until the user opts in.
    /// </summary>
    private static InviteGuestUserUi CreateEmptyModel()
    {
        return new InviteGuestUserUi
        {
            IsExpirationDefined = false
        };
    }

    /// <summary>
    /// Wraps the modal in a GuestUserEditorDialog carrying the CSS class; the modal itself is built
    /// by BuildDialog as child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GuestUserEditorDialog>(0);
        builder.AddComponentParameter(1, "Class", "guest-user-add-dialog");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildDialog);
        builder.CloseComponent();
    }

    private void BuildDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(3);
        builder.AddComponentParameter(4, "Title", this.Localize("AddNewDialog"));
        builder.AddComponentParameter(5, "Width", "680px");
        builder.AddComponentParameter(6, "Centered", true);
        builder.AddComponentParameter(7, "Scrollable", true);
        // Routes every close of the modal through OnDialogClosed so the session is invalidated
        // even when the modal closes without the Cancel button.
        builder.AddComponentParameter(8, "OnClosed", EventCallback.Factory.Create(this, OnDialogClosed));
        // The modal's built-in buttons are turned off; the form supplies its own Cancel and submit
        // buttons.
        builder.AddComponentParameter(9, "ShowCancelButton", false);
        builder.AddComponentParameter(10, "ShowOkButton", false);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildEditForm);
        builder.AddComponentReferenceCapture(110, value => _addNewDialogRef = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(12);
        builder.AddComponentParameter(13, "Model", _addNewModel);
        builder.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, AddNewClick));
        // The EditContext argument is ignored; the content reads and writes _addNewModel directly.
        builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "guest-user-editor-form");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "guest-user-editor-intro");
        builder.AddMarkupContent(20, "<span class=\"guest-user-editor-icon\" aria-hidden=\"true\"><i class=\"brilalin-user-plus\"></i></span>\r\n                    ");
        builder.OpenElement(21, "div");
        builder.OpenElement(22, "h5");
        builder.AddContent(23, this.Localize("FormTitle"));
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n                        ");
        builder.OpenElement(25, "p");
        builder.AddContent(26, this.Localize("FormDescription"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\r\n\r\n                ");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "guest-user-field-grid");
        builder.OpenComponent<EditorWithLabelFor<string>>(30);
        builder.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => _addNewModel.EmailAddress));
        // BuildTextInput uses the base sequence plus five more, so 33 occupies 33 through 38 and
        // the next literal sequence is 39; the field at 43 likewise ends at 48 before 49.
        builder.AddAttribute(32, "ChildContent", (RenderFragment)(field => BuildTextInput(field, 33, "EmailPlaceholder",
            _addNewModel.EmailAddress, value => _addNewModel.EmailAddress = value)));
        builder.CloseComponent();
        builder.AddMarkupContent(39, "\r\n                    ");
        builder.OpenComponent<EditorWithLabelFor<string>>(40);
        builder.AddComponentParameter(41, "For", (Expression<Func<string>>)(() => _addNewModel.DisplayName));
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(field => BuildTextInput(field, 43, "DisplayNamePlaceholder",
            _addNewModel.DisplayName, value => _addNewModel.DisplayName = value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\r\n\r\n                ");

        builder.OpenComponent<EditorWithLabelFor<string>>(50);
        builder.AddComponentParameter(51, "For", (Expression<Func<string>>)(() => _addNewModel.InviteMessage));
        builder.AddComponentParameter(52, "Class", "guest-user-message-field");
        builder.AddAttribute(53, "ChildContent", (RenderFragment)BuildInviteMessageInput);
        builder.CloseComponent();
        builder.AddMarkupContent(60, "\r\n\r\n                ");

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "guest-user-expiration-card");
        builder.OpenComponent<CheckBoxFor<bool>>(63);
        builder.AddComponentParameter(64, "For", (Expression<Func<bool>>)(() => _addNewModel.IsExpirationDefined));
        builder.AddComponentParameter(65, "Class", "guest-user-expiration-toggle");
        builder.AddComponentParameter(66, "Hint", this.Localize("ExpirationHint"));
        builder.AddComponentParameter(67, "Disabled", _isSaving);
        // Value and ValueChanged are wired by hand; toggling updates the model and the re-render
        // adds or removes the days editor below.
        builder.AddComponentParameter(68, "Value", _addNewModel.IsExpirationDefined);
        builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _addNewModel.IsExpirationDefined = value));
        builder.CloseComponent();
        // When unchecked the editor is removed, but any typed number stays in the model;
        // AddNewClick discards it by sending null.
        if (_addNewModel.IsExpirationDefined)
        {
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "guest-user-expiration-editor");
            builder.OpenElement(72, "label");
            builder.AddAttribute(73, "class", "form-label");
            builder.AddContent(74, this.Localize("ExpirationTimeLabel"));
            builder.CloseElement();
            builder.AddMarkupContent(75, "\r\n                            ");
            builder.OpenComponent<EditorWithValidatiorFor<int?>>(76);
            builder.AddComponentParameter(77, "For", (Expression<Func<int?>>)(() => _addNewModel.ExpirationTimeInDays));
            builder.AddAttribute(78, "ChildContent", (RenderFragment)BuildExpirationInput);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(92, "\r\n\r\n                ");

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "guest-user-editor-actions");
        builder.OpenComponent<Button>(95);
        builder.AddComponentParameter(96, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(97, "Disabled", _isSaving);
        // Cancel goes through CloseDialogAsync and is disabled while saving, so it cannot end a
        // session mid-request.
        builder.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create(this, CloseDialogAsync));
        builder.AddAttribute(99, "ChildContent", (RenderFragment)(content => content.AddContent(100, this.Localize("Button_Cancel"))));
        builder.CloseComponent();
        builder.AddMarkupContent(101, "\r\n                    ");
        builder.OpenComponent<Button>(102);
        builder.AddComponentParameter(103, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(104, "Style", ButtonStyle.Primary);
        // Submit type makes this button submit the EditForm, which validates and then calls
        // AddNewClick.
        builder.AddComponentParameter(105, "Type", ButtonType.Submit);
        builder.AddComponentParameter(106, "Disabled", _isSaving);
        builder.AddComponentParameter(107, "IsLoading", _isSaving);
        builder.AddAttribute(108, "ChildContent", (RenderFragment)(content => content.AddContent(109, this.Localize("Button_Invite"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Reserves sequence through sequence + 5; callers must leave those six numbers unused around
    /// the call.
    /// </summary>
    private void BuildTextInput(RenderTreeBuilder builder, int sequence, string placeholderKey, string value, Action<string> valueChanged)
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Type", TextInputType.Text);
        builder.AddComponentParameter(sequence + 2, "Disabled", _isSaving);
        builder.AddComponentParameter(sequence + 3, "Placeholder", this.Localize(placeholderKey));
        builder.AddComponentParameter(sequence + 4, "Value", value);
        builder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.CloseComponent();
    }

    private void BuildInviteMessageInput(RenderTreeBuilder builder)
    {
        // Sequences 54 to 59 sit between the caller's 53 and 60 so the frames never collide.
        builder.OpenComponent<TextAreaInput>(54);
        builder.AddComponentParameter(55, "Disabled", _isSaving);
        builder.AddComponentParameter(56, "Rows", (int?)4);
        builder.AddComponentParameter(57, "Placeholder", this.Localize("InviteMessagePlaceholder"));
        builder.AddComponentParameter(58, "Value", _addNewModel.InviteMessage);
        builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _addNewModel.InviteMessage = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a nullable int editor in an input group with a Days suffix; the number is written
    /// straight into ExpirationTimeInDays on each change.
    /// </summary>
    private void BuildExpirationInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<InputGroup>(79);
        builder.AddAttribute(80, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<NumberInput<int?>>(81);
            group.AddComponentParameter(82, "Disabled", _isSaving);
            group.AddComponentParameter(83, "Placeholder", this.Localize("EnterExpirationTimeInDays"));
            group.AddComponentParameter(84, "Value", _addNewModel.ExpirationTimeInDays);
            group.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _addNewModel.ExpirationTimeInDays = value));
            group.CloseComponent();
            group.AddMarkupContent(86, "\r\n                                    ");
            group.OpenComponent<Appender>(87);
            group.AddAttribute(88, "ChildContent", (RenderFragment)(appender =>
            {
                appender.OpenElement(89, "span");
                appender.AddAttribute(90, "class", "input-group-text");
                appender.AddContent(91, this.Localize("Days"));
                appender.CloseElement();
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
