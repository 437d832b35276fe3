/*
 * Blazor component, built in code rather than markup, that adds or edits a storage space level and
 * chooses which resource groups it allows. On initialization it loads the level when Id is
 * positive, then loads all resource groups and marks those already linked to the level; a spinner
 * is shown until both finish. The form's submit callback validates through the captured EditForm
 * reference and sends the level with the checked groups to the controller. It returns to the grid
 * only when the save-and-exit button triggered the submit. Text inputs and checkboxes write
 * straight into the shared _storageSpaceLevel and _resourceGroups objects, and saving reads them
 * back from there.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Consts;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageLevels.Components;

public class StorageLevel : ComponentBase
{
    /// <summary>
    /// Starts as an empty object so add mode has a model to bind; in edit mode OnInitializedAsync
    /// replaces it with the loaded level.
    /// </summary>
    private StorageSpaceLevelUi _storageSpaceLevel = new StorageSpaceLevelUi();
    
    private bool _isLoading;
    /// <summary>
    /// These two flags are passed to SubmitButtonsPanel so that only the button that submitted
    /// shows a loading state; SaveStorageLevel clears both in its finally block.
    /// </summary>
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;
    /// <summary>
    /// A route without an id leaves Id at 0, which means add mode.
    /// </summary>
    protected bool IsEditMode => Id > 0;

    [Inject] protected IJSRuntime Js { get; set; }

    [Inject] protected NavigationManager NavigationManager { get; set; }

    [Inject] protected IStorageSpaceLevelsController StorageSpaceLevelsController { get; set; }

    [Parameter] public int Id { get; set; }

    private EditForm _form;
    private ResourceGroup[] _resourceGroups;

    private SubmitButtonsPanel _submitButtonsPanel;
    
    /// <summary>
    /// Page identifier handed to PageContainerExt: the Edit control when Id is positive, otherwise
    /// the Add control.
    /// </summary>
    protected Control Control
    {
        get
        {
            if (IsEditMode)
            {
                return Control.StorageSpaceLevels_Edit;
            }

            return Control.StorageSpaceLevels_Add;
        }
    }
    
    /// <summary>
    /// The level must load before the resource groups, because MakeFieldsSelected reads
    /// _storageSpaceLevel.Id. Any exception is shown as a toast, and _isLoading is cleared either
    /// way so the form renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            if (IsEditMode)
            {
                _storageSpaceLevel = await StorageSpaceLevelsController.GetStorageSpaceLevelById(Id);
            }

            _resourceGroups = await GetResourceGroups();

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void NavigateToStorageSpaceLevelsGrid()
    {
        NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.StorageSpaceLevels_Index));
    }

    /// <summary>
    /// Submit handler for the EditForm.
    /// </summary>
    private async Task SaveStorageLevel()
    {
        try
        {
            // The spinner handle is async-disposable, so the await using removes it on every exit,
            // including the early return after failed validation.
            await using (await JsHelper.ShowSpinner(Js))
            {
                // The captured panel reports which button caused the submit. The flags are set
                // before validation, so the button shows loading while validation runs.
                _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
                _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

                // Returning here skips the save, but the finally block still resets both loading
                // flags.
                if (!await _form.Validate()) return;

                // Only checked groups are sent; unchecked groups are simply left out of the array.
                var selectedResourceGroups = _resourceGroups.Where(x => x.IsSelected).ToArray();
                await StorageSpaceLevelsController.SaveStorageSpaceLevel(_storageSpaceLevel, selectedResourceGroups);
            
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Message_StorageSpaceLevelUpdateSuccess"));

                // A plain Save keeps the user on the page with the current model.
                if (_submitButtonsPanel.IsSaveAndExitSubmit)
                {
                    NavigateToStorageSpaceLevelsGrid();
                }
            }
        }
        catch (Exception e)
        {
            // Controller and network errors surface here with a localized update-error message.
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize(this, "Message_StorageSpaceLevelUpdateError"));
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    /// <summary>
    /// Fetches every resource group; only in edit mode does it mark the ones already linked to this
    /// level.
    /// </summary>
    private async Task<ResourceGroup[]> GetResourceGroups()
    {
        var groups = await StorageSpaceLevelsController.GetStorageSpaceLevelResourceGroups();

        if (IsEditMode)
        {
            await MakeFieldsSelected(groups);
        }

        return groups;
    }

    /// <summary>
    /// Matches by Id because the linked list is a separate fetch and holds different objects. For
    /// example, groups 1, 2 and 3 with linked group 2 leave only group 2 checked.
    /// </summary>
    private async Task MakeFieldsSelected(ResourceGroup[] groups)
    {
        var groupsByLevelId = await StorageSpaceLevelsController.GetStorageSpaceLevelResourceGroupsById(_storageSpaceLevel.Id);
        foreach (var group in groups.Where(x => groupsByLevelId.Any(y => y.Id == x.Id)))
        {
            group.IsSelected = true;
        }
    }

    /// <summary>
    /// Wraps the page in PageContainerExt, which checks Add access against the Index control and
    /// localizes the title through GetTitle.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control);
        builder.AddComponentParameter(2, "GetTitle", new Func<string, string>(title => LocalizationHelper.Localize(this, title)));
        builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(4, "AccessControl", Control.StorageSpaceLevels_Index);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Add);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // While loading, only the spinner renders. The EditForm does not exist yet, so _form is
        // captured only after loading ends.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(2);
        builder.AddComponentParameter(3, "Model", _storageSpaceLevel);
        builder.AddComponentParameter(4, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveStorageLevel));
        // The EditContext argument is not used; the form content reads component fields directly.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        // Keeps the form instance so SaveStorageLevel can call Validate before saving.
        builder.AddComponentReferenceCapture(6, value => _form = (EditForm)value);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize(this, "GeneralSettingsTitle"))));
        builder.AddComponentParameter(2, "Body", (RenderFragment)BuildGeneralSettings);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(3);
        builder.AddComponentParameter(4, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize(this, "ResourceGroupsTitle"))));
        builder.AddComponentParameter(5, "Body", (RenderFragment)BuildResourceGroupsTable);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(6);
        builder.AddComponentParameter(7, "IsSaveLoading", _isSaveLoading);
        builder.AddComponentParameter(8, "IsSaveAndExitLoading", _isSaveAndExitLoading);
        builder.AddComponentParameter(9, "ClearContainerStyle", true);
        builder.AddComponentParameter(10, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(11, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(12, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToStorageSpaceLevelsGrid));
        // Uses the loaded model's Id rather than the route Id. A model with a positive Id needs
        // Edit access to save; otherwise it needs Add access.
        builder.AddComponentParameter(13, "SaveAccess", (AuthAccessType?)(_storageSpaceLevel?.Id > 0 ? AuthAccessType.Edit : AuthAccessType.Add));
        // The reference lets SaveStorageLevel ask which button submitted.
        builder.AddComponentReferenceCapture(14, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "card-body p-0");
        builder.OpenComponent<CustomValidationSummary>(17);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildGeneralSettings(RenderTreeBuilder builder)
    {
        // Regions give each BuildTextEditor call its own sequence-number scope. Without them, both
        // editors would reuse numbers 0–2 at the same level and confuse render diffing.
        builder.OpenRegion(0);
        BuildTextEditor(builder, () => _storageSpaceLevel.Name, () => _storageSpaceLevel.Name, value => _storageSpaceLevel.Name = value);
        builder.CloseRegion();

        builder.OpenRegion(1);
        BuildTextEditor(builder, () => _storageSpaceLevel.Description, () => _storageSpaceLevel.Description, value => _storageSpaceLevel.Description = value);
        builder.CloseRegion();
    }

    /// <summary>
    /// The expression feeds the label and validation for the field, while getValue and setValue
    /// bind the input's value in both directions.
    /// </summary>
    private void BuildTextEditor(RenderTreeBuilder builder, Expression<Func<string>> field, Func<string> getValue, Action<string> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(0);
            input.AddComponentParameter(1, "Disabled", _isLoading);
            input.AddComponentParameter(2, "Value", getValue());
            // The callback writes the typed text straight into the model, and EventCallback
            // triggers a re-render of this component.
            input.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildResourceGroupsTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<ResourceGroup>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "ShowPager", false);
        builder.AddComponentParameter(3, "ShowPageSize", false);
        builder.AddComponentParameter(4, "ShowColumnVisibility", false);
        builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize(this, "AllowedResourceGroupTitle"));
        // The table reads the in-memory array instead of calling the server. Sorting reuses the
        // same objects, so checkbox state survives re-sorts.
        builder.AddComponentParameter(6, "Data", new Func<Task<ResourceGroup[]>>(() => Task.FromResult(_resourceGroups)));
        // Rows are ordered by Name ascending by default.
        builder.AddComponentParameter(7, "DefaultOrderByAsc", (Expression<Func<ResourceGroup, object>>)(x => x.Name));
        builder.AddComponentParameter(8, "Columns", (RenderFragment)BuildResourceGroupColumns);
        builder.CloseComponent();
    }

    private void BuildResourceGroupColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ResourceGroup>>(0);
        // The Id field anchors a narrow 50-pixel checkbox column instead of displaying the Id.
        builder.AddComponentParameter(2, "Field", (Expression<Func<ResourceGroup, object>>)(x => x.Id));
        builder.AddComponentParameter(3, "Width", (int?)50);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<ResourceGroup>)(resourceGroup => checkBox =>
        {
            checkBox.OpenComponent<CheckBox>(0);
            checkBox.AddComponentParameter(1, "Checked", resourceGroup.IsSelected);
            // The new checked state is written onto the row's ResourceGroup, which is exactly what
            // SaveStorageLevel filters on.
            checkBox.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => resourceGroup.IsSelected = value));
            checkBox.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ResourceGroup>>(5);
        // The second column shows the group name and is the only sortable one.
        builder.AddComponentParameter(7, "Field", (Expression<Func<ResourceGroup, object>>)(x => x.Name));
        builder.AddComponentParameter(8, "Sortable", true);
        builder.CloseComponent();
    }
}
