namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

/// <summary>
/// Edit RDS component.
/// </summary>
/// TEditorModel: The type of model to build the edit form.
public class EditRDSServer<TEditorModel> : ComponentBase
{
    /// <summary>
    /// Local reference to the buttons panel component so we can check which was pressed.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;
     private EditForm? _editForm;
     private bool _isUpdating;

     #region Properties

     /// <summary>
     /// The model for this page.
     /// </summary>
     [Parameter]
     public TEditorModel? Model { get; set; }

     /// <summary>
     /// The RenderFragment to display in this component.
     /// </summary>
     [Parameter]
     public RenderFragment? ChildContent { get; set; }

     /// <summary>
     /// Gets or sets the current tab.
     /// </summary>
     [Parameter]
     public EditTabs CurrentTab { get; set; }

     /// <summary>
     /// <para>An EventCallback that will be called if the form passes validation checks.</para>
     /// <para>The parameter of the method will be an <see cref="EditContext" /> that supplies update access to the form data.</para>
     /// </summary>
     [Parameter]
     public EventCallback<EditContext> OnValidSubmit { get; set; }

     /// <summary>
     /// An EventCallback that will be called prior to running normal form validation.
     /// This should be used to populate values on the Model object prior to validation, so the form can validate properly.
     /// </summary>
     [Parameter]
     public EventCallback OnPopulateModel { get; set; }

     /// <summary>
     /// True to validate the inputs, false to skip validation.
     /// </summary>
     [Parameter]
     public bool ValidationRequired { get; set; }

     /// <summary>
     /// Gets or sets a value indicating whether we want to show the cancel and exit button.
     /// </summary>
     [Parameter]
     public bool ShowCancelAndExitButton { get; set; } = false;

     /// <summary>
     /// Gets or sets a value indicating whether we want to show the save and exit button.
     /// </summary>
     [Parameter]
     public bool ShowSaveAndExitButton { get; set; } = false;

     /// <summary>
     /// Gets or sets a value indicating whether we want to show the save button.
     /// </summary>
     [Parameter]
     public bool ShowSaveButton { get; set; } = false;

     [Inject] private IJSRuntime Js { get; set; } = null!;

     /// <summary>
     /// Gets the navigation manager.
     /// </summary>
     [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

     /// <summary>
     /// Gets the content modifier class for the content div.
     /// </summary>
     private string ContentModifierClass => CurrentTab switch
     {
         EditTabs.General => "rds-server-tab-content--centered",
         _ => string.Empty
     };

     #endregion

     #region Methods

     /// <summary>
     /// An EventCallback that will be called if the form passes validation checks.
     /// </summary>
     /// <param name="editContext">The <see cref="EditContext" /> that supplies update access to the form data.</param>
     /// <returns>No value is returned.</returns>
     private async Task ValidSubmit(EditContext editContext)
     {
         // The spinner handle is disposed when the method exits, on every path, including a failed
         // validation or an exception.
         await using var _ = await JsHelper.ShowSpinner(Js);

         if (OnPopulateModel.HasDelegate)
         {
             // Must run before IsValid so that values filled in by the caller are the ones
             // validated.
             await OnPopulateModel.InvokeAsync();
         }

         if (await IsValid())
         {
             if (OnValidSubmit.HasDelegate)
             {
                 // The flag is read while rendering the buttons to pick which one shows a loading
                 // state; it is set only around the caller's save.
                 _isUpdating = true;
                 await OnValidSubmit.InvokeAsync(editContext);
                 _isUpdating = false;
             }

             // The redirect happens only after a successful save through the save-and-exit button;
             // a plain save stays on the tab.
             if (_buttonsPanel?.IsSaveAndExitSubmit == true)
             {
                 NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.RDSServers_Index));
             }
         }
     }

     /// <summary>
     /// Validates the form if the ValidationRequired flag is set to true.
     /// </summary>
     /// <returns>True if the form validates successfully, otherwise false.</returns>
     private async Task<bool> IsValid()
     {
         // When ValidationRequired is false this short-circuits and _editForm is never touched;
         // otherwise it relies on the form reference captured while rendering.
         return !ValidationRequired || await _editForm!.Validate();
     }

     private void Cancel()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.RDSServers_Index));
    }

     /// <summary>
     /// Builds the markup of the component.
     /// </summary>
     /// <param name="builder">The render tree builder.</param>
     protected override void BuildRenderTree(RenderTreeBuilder builder)
     {
         // Until the caller supplies a model, only a spinner is shown, and no form or buttons
         // exist, so _editForm and _buttonsPanel stay null.
         if (Model == null)
         {
             builder.OpenElement(0, "div");
             builder.AddAttribute(1, "class", "rds-server-tab-content " + ContentModifierClass);
             builder.OpenComponent<Spinner>(2);
             builder.AddComponentParameter(3, "DisplayLabel", true);
             builder.CloseComponent();
             builder.CloseElement();
             return;
         }

         builder.OpenComponent<EditForm>(4);
         builder.AddComponentParameter(5, "Model", Model);
         builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
         // The edit context argument is ignored; the content is built from this component's own
         // parameters.
         builder.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
         // The captured reference is what IsValid calls Validate on.
         builder.AddComponentReferenceCapture(8, value => _editForm = (EditForm)value);
         builder.CloseComponent();
     }

     /// <summary>
     /// Builds the content of the edit form.
     /// </summary>
     /// <param name="builder">The render tree builder.</param>
     private void BuildFormContent(RenderTreeBuilder builder)
     {
         builder.OpenElement(0, "div");
         builder.AddAttribute(1, "class", "rds-server-tab-content " + ContentModifierClass);
         builder.AddContent(2, ChildContent);
         builder.CloseElement();

         // The buttons panel is rendered only if at least one button is enabled; with none shown,
         // _buttonsPanel is never captured.
         if (ShowSaveButton || ShowSaveAndExitButton || ShowCancelAndExitButton)
         {
             builder.OpenElement(3, "div");
             builder.AddAttribute(4, "class", "rds-server-tab-actions");
             builder.OpenComponent<SubmitButtonsPanel>(5);
             builder.AddComponentParameter(6, "ShowCancelAndExitButton", ShowCancelAndExitButton);
             builder.AddComponentParameter(7, "ShowSaveAndExitButton", ShowSaveAndExitButton);
             builder.AddComponentParameter(8, "ShowSaveButton", ShowSaveButton);
             // _buttonsPanel is dereferenced only while _isUpdating is true, which happens after a
             // submit from that panel has already captured it.
             builder.AddComponentParameter(9, "IsSaveLoading", _isUpdating && !_buttonsPanel!.IsSaveAndExitSubmit);
             builder.AddComponentParameter(10, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel!.IsSaveAndExitSubmit);
             builder.AddComponentParameter(11, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
             builder.AddComponentReferenceCapture(12, value => _buttonsPanel = (SubmitButtonsPanel)value);
             builder.CloseComponent();
             builder.CloseElement();
         }
     }
    #endregion
}
