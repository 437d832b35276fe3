/*
 * Renders a page for editing custom fields and saves the changes. The page shows a panel holding a
 * custom fields editor and a submit buttons panel, and keeps a reference to each one as it
 * renders. Save and Save and Exit both call SubmitData. SubmitData reads the modified fields from
 * the editor and sends them to the controller through the cascaded BackgroundActions. It then
 * leaves the page only when the buttons panel says Save and Exit was pressed. The shared
 * _isUpdating flag and the buttons reference together decide which button shows as loading.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.CustomFields;

using TalleRex.Core.WebPortal.Components.FormControls;
using Controllers.Settings.Policies;
using Dto.Settings.Policies.CustomFields;
using Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Shared.Notifications;
using TalleRex.Core.WebPortal.Shared.Url;

[Authorize, Authorize(Policy = "AccessToPolicies"), Layout(typeof(MainLayout)), Route("/settings/policies/custom-fields")]
public class Editor : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }
    [CascadingParameter] 
    public BackgroundActions BackgroundActions { get; set; }
    
    [Inject] private ICustomFieldsController Controller { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }
    
    private bool _isUpdating = false;
    private CustomFieldsEditor _customFieldsEditor;
    private SubmitButtonsPanel _buttons;
    
    /// <summary>
    /// Both save buttons route to this one handler, so the buttons panel's IsSaveAndExitSubmit is
    /// the only thing that tells the two presses apart.
    /// </summary>
    private async Task SubmitData()
    {
        var modifiedFields = await _customFieldsEditor.GetModifiedCustomFields();
        var fieldUis = modifiedFields;
        try
        {
            // This flag drives the spinner on whichever button was pressed. If the action throws,
            // the catch below resets it.
            _isUpdating = true;
            // BackgroundActions receives localized start and success messages; the empty last
            // argument is passed as is.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.UpdateCustomFields(null, fieldUis);
            }, LocalizationHelper.Localize(this, "Init.Update"),  LocalizationHelper.Localize(this,"Success.Update"), "");
            // The flag is cleared before any navigation, so after a plain Save the next render
            // shows neither button loading.
            _isUpdating = false;
            
            if(_buttons.IsSaveAndExitSubmit)
                NavigateToPolicies();
            
        }
        catch (Exception ex)
        {
            _isUpdating = false;
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Picks the return page from UserId. A value of 1 builds the account policy settings index
    /// URL; any other value builds the home index URL. UserId is passed into the URL in both cases.
    /// </summary>
    protected void NavigateToPolicies()
    {
        string policiesUrl;

        if (UserId == 1)
            policiesUrl = UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, UserId);
        else
            policiesUrl = UrlInfo.BuildUrl(Control.Home_Index, UserId);
        
        NavigationManagerHelper.RedirectTo(NavigationManager, policiesUrl);
    }

    /// <summary>
    /// The two loading parameters split _isUpdating using IsSaveAndExitSubmit, so only the pressed
    /// button spins. For example, while Save and Exit is updating, IsSaveAndExitLoading is true and
    /// IsSaveLoading is false.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title.CustomFields"));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CustomFieldsEditor>(3);
            // This captured reference is what SubmitData uses to read the modified fields.
            content.AddComponentReferenceCapture(4, value => _customFieldsEditor = (CustomFieldsEditor)value);
            content.CloseComponent();

            content.OpenComponent<SubmitButtonsPanel>(5);
            content.AddComponentParameter(6, "ShowCancelAndExitButton", true);
            content.AddComponentParameter(7, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToPolicies));
            content.AddComponentParameter(8, "ShowSaveAndExitButton", true);
            content.AddComponentParameter(9, "ShowSaveButton", true);
            content.AddComponentParameter(10, "IsSaveLoading", _isUpdating && !_buttons.IsSaveAndExitSubmit);
            content.AddComponentParameter(11, "IsSaveAndExitLoading", _isUpdating && _buttons.IsSaveAndExitSubmit);
            content.AddComponentParameter(12, "OnSaveClick", EventCallback.Factory.Create(this, SubmitData));
            content.AddComponentParameter(13, "OnSaveAndExitClick", EventCallback.Factory.Create(this, SubmitData));
            content.AddComponentReferenceCapture(14, value => _buttons = (SubmitButtonsPanel)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
