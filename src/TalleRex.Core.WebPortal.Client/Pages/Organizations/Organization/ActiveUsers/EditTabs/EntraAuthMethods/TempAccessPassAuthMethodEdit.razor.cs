/*
 * Shows a form for creating a temporary access pass for one account. OnInitialized copies the
 * Model parameter into _model, and the form binds to that copy. On valid submit, AddAuthMethod
 * sends the lifetime, the one-time flag and the start time to the auth methods controller, then
 * replaces the copy with the result, so any returned pass appears in the read-only field beside
 * its copy button. _isSaveLoading and the pass text together drive the save button's loading and
 * disabled states. Cancelling closes the dialog and clears the pass and the start time.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class TempAccessPassAuthMethodEdit : ComponentBase
{
    /// <summary>
    /// True only while AddAuthMethod is waiting on the controller. It shows the loading state and
    /// keeps Save disabled during the request.
    /// </summary>
    private bool _isSaveLoading;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
        __builder.AddComponentParameter(1, "Model", (object?)_model);
        __builder.AddComponentParameter(2, "OnValidSubmit", (object?)EventCallback.Factory.Create<EditContext>(this, new Func<Task>(AddAuthMethod)));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) => {
            __builder2.OpenComponent<EditorWithLabelFor<int?>>(4);
            __builder2.AddComponentParameter(5, "For", (object?)(global::System.Linq.Expressions.Expression<Func<int?>>)(() => _model.LifeTimeMinutes));
            __builder2.AddComponentParameter(6, "ChildContent", (object?)(RenderFragment)((__builder3) => {
                __builder3.OpenComponent<NumberInput<int?>>(7);
                __builder3.AddComponentParameter(8, "Value", (object?)_model.LifeTimeMinutes);
                __builder3.AddComponentParameter(9, "ValueChanged", (object?)EventCallback.Factory.Create<int?>(this, (int? __value) => { _model.LifeTimeMinutes = __value; }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\r\n    ");
            __builder2.OpenComponent<CheckBoxFor<bool>>(11);
            __builder2.AddComponentParameter(12, "For", (object?)(global::System.Linq.Expressions.Expression<Func<bool>>)(() => _model.IsUsableOnce));
            __builder2.AddComponentParameter(13, "ShowLabel", (object?)true);
            __builder2.AddComponentParameter(14, "Value", (object?)_model.IsUsableOnce);
            __builder2.AddComponentParameter(15, "ValueChanged", (object?)EventCallback.Factory.Create<bool>(this, (bool __value) => { _model.IsUsableOnce = __value; }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n    ");
            __builder2.OpenComponent<EditorWithLabelFor<string>>(17);
            __builder2.AddComponentParameter(18, "For", (object?)(global::System.Linq.Expressions.Expression<Func<string>>)(() => _model.TemporaryAccessPass));
            __builder2.AddComponentParameter(19, "ChildContent", (object?)(RenderFragment)((__builder3) => {
                __builder3.OpenElement(20, "div");
                __builder3.AddAttribute(21, "class", "input-with-trailing-icon");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(22);
                __builder3.AddComponentParameter(23, "ReadOnly", (object?)true);
                __builder3.AddComponentParameter(24, "Value", (object?)_model.TemporaryAccessPass);
                __builder3.AddComponentParameter(25, "ValueChanged", (object?)EventCallback.Factory.Create<string>(this, (string __value) => { _model.TemporaryAccessPass = __value; }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(26, "\r\n            ");
                __builder3.OpenComponent<CopyToClipboard>(27);
                __builder3.AddComponentParameter(28, "Title", (object?)(string)L["Copy To Clipboard"]);
                __builder3.AddComponentParameter(29, "TextToCopy", (object?)_model.TemporaryAccessPass);
                __builder3.CloseComponent();
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(30, "\r\n\r\n    ");
            __builder2.OpenComponent<SubmitButtonsPanel>(31);
            __builder2.AddComponentParameter(32, "ShowSaveButton", (object?)true);
            __builder2.AddComponentParameter(33, "IsSaveLoading", (object?)_isSaveLoading);
            // Save stays disabled while a request is running and whenever the copy already holds a
            // pass. A pass shown in the form must be cleared, as cancel does, before another one
            // can be created.
            __builder2.AddComponentParameter(34, "IsSaveButtonDisabled", (object?)(_isSaveLoading || !string.IsNullOrEmpty(_model.TemporaryAccessPass)));
            __builder2.AddComponentParameter(35, "ShowCancelAndExitButton", (object?)true);
            __builder2.AddComponentParameter(36, "OnCancelAndExitClick", (object?)EventCallback.Factory.Create(this, new Func<Task>(OnCancelAction)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IEntraAuthMethodsController EntraAuthMethodsController { get; set; } = null!;
    [Inject] private IStringLocalizer<TempAccessPassAuthMethodEdit> L { get; set; } = null!;
    [Parameter]
    public int OrgItemId { get; set; } = default!;

    [Parameter]
    public int AccountId { get; set; } = default!;

    [Parameter, EditorRequired]
    public required TemporaryAccessPassAuthMethodUi Model { get; set; }

    [Parameter]
    public ModalDialog ModalDialog { get; set; } = null!;

    [Parameter]
    public EventCallback OnSave { get; set; } = default!;

    /// <summary>
    /// This working copy is what the form binds to, so edits never reach the parent's Model object,
    /// which this component does not write.
    /// </summary>
    private TemporaryAccessPassAuthMethodUi _model = new();
    /// <summary>
    /// The copy is made field by field only on first initialization, so later changes the parent
    /// makes to Model are not picked up.
    /// </summary>
    protected override void OnInitialized()
    {
        _model.TemporaryAccessPass = Model.TemporaryAccessPass;
        _model.IsUsableOnce = Model.IsUsableOnce;
        _model.LifeTimeMinutes = Model.LifeTimeMinutes;
        _model.StartDateTime = Model.StartDateTime;

        base.OnInitialized();
    }

    private async Task AddAuthMethod()
    {
        // The await using disposes the spinner when the method exits, after the finally block,
        // whether the call succeeds or throws.
        await using var spinner = await JsHelper.ShowSpinner(Js, L["Saving auth method..."], false);
        try
        {
            _isSaveLoading = true;
            // This forces a render before the first await, so the button shows its loading state
            // during the request.
            StateHasChanged();

            // If the call throws, this assignment never happens and the form keeps the values the
            // user entered.
            _model = await EntraAuthMethodsController.CreateTemporaryAccessPassAuthMethod(
                OrgItemId,
                AccountId,
                _model.LifeTimeMinutes,
                _model.IsUsableOnce,
                _model.StartDateTime);

            await JsHelper.ToastSuccess(Js, L["Auth method has been added successfully"]);

            // This runs after the success toast and only when a parent supplied a handler. If the
            // handler throws, the catch below shows that as an error toast too.
            if (OnSave.HasDelegate) await OnSave.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // No explicit render is needed here. The handler runs through an EventCallback whose
            // receiver is this component, so Blazor re-renders once the task completes.
            _isSaveLoading = false;
        }
    }

    private async Task OnCancelAction()
    {
        if (ModalDialog is not null) await ModalDialog.Close();

        // Clearing the pass re-enables Save on the next render. The null start time is what the
        // next create call would send.
        _model.TemporaryAccessPass = string.Empty;
        _model.StartDateTime = null;
    }
}
