/*
 * Wraps a policy edit form: it runs a caller-supplied save callback under a spinner, reports the
 * outcome with toasts and can navigate back to a policy list. The _isSaving flag guards
 * HandleSubmit against overlapping submissions, and its finally block resets that flag and
 * SaveAndExit.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Client.Services;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;

public partial class FormBase<TFormModel>: ComponentBase where TFormModel: PolicyUiBase
{
    [Inject]
    protected IconsService Icons { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool IsLoading { get; set; }
    
    [Parameter]
    public string? CustomBackUrl { get; set; }
    
    [Parameter, EditorRequired]
    public TFormModel Model { get; set; } = null!;

    [Parameter]
    public RenderFragment<EditContext>? ChildContent { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public string? CustomSpinnerLabel { get; set; }
    
    public bool SaveAndExit { get; private set; }
    
    private bool _isSaving;

    private EditForm _form = null!;

    private async Task HandleSubmit(EditContext editContext)
    {
        // A second submit arriving while the first is still awaiting is ignored rather than
        // queued, so the save callback never runs twice at once.
        if (_isSaving)
        {
            return;
        }

        _isSaving = true;
        
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            
            if (OnValidSubmit.HasDelegate)
            {
                await OnValidSubmit.InvokeAsync(editContext);
                await JsHelper.ToastSuccess(JS, this.Localize("Message_SettingUpdateSuccess"));
            }

            // Navigation runs whether or not a callback was attached, but is skipped when the
            // callback throws, since control then jumps to the catch.
            if (SaveAndExit)
            {
                NavigateToPoliciesList();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, this.Localize("Message_SettingUpdateFailed"));
        }
        finally
        {
            // Reset on every outcome so a later submit is neither blocked nor exits unless
            // SaveAndExit is set again.
            SaveAndExit = false;
            _isSaving = false;
        }
    }

    protected void NavigateToPoliciesList()
    {
        // When UserId is 1 the target is the user account policy settings index, otherwise the
        // home index; a non-empty CustomBackUrl overrides both.
        var backUrl = UserId == 1 
            ? UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, UserId) 
            : UrlInfo.BuildUrl(Control.Home_Index, UserId);
        NavigationManagerHelper.RedirectTo(NavigationManager, string.IsNullOrEmpty(CustomBackUrl) ? backUrl : CustomBackUrl);
    }

    public async Task<bool> FormValidate()
    {
        // _form starts as null!, so it must be assigned before this is called or the call throws a
        // NullReferenceException.
        return await _form.Validate();
    }
}
