/*
 * Shows a modal form for two service watch thresholds and saves them into the widget settings that
 * the parent passes in. Open copies the current values, or defaults of 3 and 14, into a private
 * model that the form edits, so nothing reaches the parent until a save. SaveAsync validates the
 * form, writes a copy into Settings and sends the whole settings object to the home controller. It
 * then closes the dialog and raises OnSaved. Open has to run after the first render, because it
 * calls the modal that rendering captures by reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class ServiceWatchThresholdSettings : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private IHomeController HomeController { get; set; } = null!;
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public global::TalleRex.Core.WebPortal.Dto.Settings.Widgets.WidgetSettingsUi Settings { get; set; } = null!;
    [Parameter]
    public EventCallback OnSaved { get; set; }

    private ModalDialog _modal = null!;
    private EditForm? _form;
    private bool _isSaving;
    private ServiceWatchSettingsUi? _settings;

    /// <summary>
    /// Each call rebuilds the model from Settings, so edits left in a dialog that was closed
    /// without saving are dropped.
    /// </summary>
    public async Task Open()
    {
        _settings = new ServiceWatchSettingsUi
        {
            FollowUpThreshold = Settings.ServiceWatchSettings?.FollowUpThreshold ?? 3,
            OldTicketAgeDays = Settings.ServiceWatchSettings?.OldTicketAgeDays ?? 14
        };
        // Requests a render so the form replaces the spinner before the dialog is shown.
        StateHasChanged();
        await _modal.OpenDialog();
    }

    private async Task SaveAsync()
    {
        // A missing form reference means the form has not rendered, so nothing is saved; a failed
        // validation also stops here and leaves the dialog open.
        if (_form is null || !await _form.Validate())
        {
            return;
        }

        _isSaving = true;
        // Kept so the parent's settings can be restored if the save call fails.
        var previous = Settings.ServiceWatchSettings;
        // Set only after the server call returns, so a later failure in the toast, the close or
        // the OnSaved callback does not undo settings that were already saved.
        var saved = false;
        // The in-process state and _isSaving, which disables the OK button, block a second save
        // while this one runs; the finally block clears both on every path.
        _modal.SetInProcess(true);
        StateHasChanged();

        try
        {
            // Settings is the parent's object; it receives a copy so later dialog edits do not reach
            // it, and the previous values are put back if the save call throws.
            Settings.ServiceWatchSettings = new ServiceWatchSettingsUi
            {
                FollowUpThreshold = _settings!.FollowUpThreshold,
                OldTicketAgeDays = _settings.OldTicketAgeDays
            };
            await HomeController.SaveUserWidgetSettings(UserId, Settings);
            saved = true;
            await JsHelper.ToastSuccess(Js);
            await _modal.Close();
            if (OnSaved.HasDelegate)
            {
                await OnSaved.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            if (!saved)
            {
                Settings.ServiceWatchSettings = previous;
            }
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaving = false;
            _modal.SetInProcess(false);
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "ShowOkButton", true);
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize(this, "Title", null));
        builder.AddComponentParameter(3, "OkButtonCaption", LocalizationHelper.Localize(this, "Save", null));
        builder.AddComponentParameter(4, "OnOkButtonClick", EventCallback.Factory.Create(this, SaveAsync));
        builder.AddComponentParameter(5, "OkButtonDisabled", _isSaving);
        // The dialog stays open on OK so that it remains open after validation or save errors, and
        // SaveAsync closes it itself after success.
        builder.AddComponentParameter(6, "CloseOnOk", false);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            // The model is null until Open runs, so a spinner is shown in place of the form.
            if (_settings is not null)
            {
                content.OpenComponent<EditForm>(8);
                content.AddComponentParameter(9, "Model", _settings);
                content.AddAttribute(10, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
                {
                    form.OpenComponent<EditorWithLabelFor<int>>(11);
                    form.AddComponentParameter(12, "For", (Expression<Func<int>>)(() => _settings.FollowUpThreshold));
                    form.AddAttribute(13, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<NumberInput<int>>(14);
                        // The input limits FollowUpThreshold to 1..50, while OldTicketAgeDays
                        // below has only a minimum of 1.
                        editor.AddComponentParameter(15, "Min", 1);
                        editor.AddComponentParameter(16, "Max", 50);
                        editor.AddComponentParameter(17, "Value", _settings.FollowUpThreshold);
                        editor.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _settings.FollowUpThreshold = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();
                    form.AddMarkupContent(19, "\r\n                ");
                    form.OpenComponent<EditorWithLabelFor<int>>(20);
                    form.AddComponentParameter(21, "For", (Expression<Func<int>>)(() => _settings.OldTicketAgeDays));
                    form.AddAttribute(22, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<NumberInput<int>>(23);
                        editor.AddComponentParameter(24, "Min", 1);
                        editor.AddComponentParameter(25, "Value", _settings.OldTicketAgeDays);
                        editor.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _settings.OldTicketAgeDays = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();
                }));
                // The captured form is what SaveAsync validates.
                content.AddComponentReferenceCapture(27, value => _form = (EditForm)value);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<Spinner>(28);
            content.CloseComponent();
        }));
        // The captured modal is what Open and SaveAsync drive, and it is set only once this render
        // has happened.
        builder.AddComponentReferenceCapture(29, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }
}
