/*
 * Edits one Exchange Online retention policy in a modal dialog. The dialog holds a name field, a
 * table of the policy's retention policy tags with a dropdown for adding more, and create or
 * update buttons. All markup is built by hand in BuildRenderTree and its helpers, which capture
 * references to the modal, the form and the tags table. The table gets its rows from GetTags.
 * GetTags rebuilds the working list from Model.Tags and refetches the organization's tags for the
 * dropdown, so each add or delete that changes the list writes Model.Tags before reloading the
 * table. Saving validates the form, copies the working tags into Model, calls Create or Update
 * with OrgItemId, raises OnSave and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ButtonType = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicy;

/// <summary>
/// The dialog stays closed until a parent calls OpenDialog on a rendered instance; the parent
/// supplies Model and OrgItemId as parameters.
/// </summary>
public class RetentionPolicyEditor : ComponentBase
{
    [Inject] private IExchangeOnlineRetentionPolicyController RetentionPolicyController { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IconsService IconsService { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    
    [Inject] protected IconsService Icons { get; set; }

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the first render has
    /// completed.
    /// </summary>
    private ModalDialog _modal;
    /// <summary>
    /// Bound to IsLoading on the create button; OnAddNewClick keeps it true only while its save is
    /// running.
    /// </summary>
    private bool _isCreating;
    /// <summary>
    /// Bound to IsLoading on both the update and cancel buttons, so both show loading while an
    /// update runs.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// Chooses only the title and the button icon and text; which buttons appear is decided
    /// separately by whether Model.Id is blank.
    /// </summary>
    private bool _isNew;

    /// <summary>
    /// Captured from the SimpleTable in RenderFormContent; Reload on it calls GetTags again.
    /// </summary>
    private ISimpleTable _tagsTable;
    private const string DEFAULT_SELECT_TAG_OPTION = "-1";

    /// <summary>
    /// Holds the key of the tag picked in the dropdown; while it equals the placeholder key, no
    /// real tag is selected.
    /// </summary>
    private string _tag = DEFAULT_SELECT_TAG_OPTION;//option for select and add tags in retention policies

    private List<ExchangeOnlineRetentionPolicyTagUi> _tags = []; //local tags in the policy
    private EditForm _form;

    /// <summary>
    /// Full tag list from the last successful fetch in GetTags; it stays null until a fetch
    /// succeeds.
    /// </summary>
    private List<ExchangeOnlineRetentionPolicyTagUi> _allTags;
    /// <summary>
    /// Dropdown items: the placeholder first, then every fetched tag not already in _tags.
    /// </summary>
    private DropdownItem<string>[] _selectTagsList;

    private string FormTitle => _isNew
        ? LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Title_Add")
        : LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Title_Update");

    private string ButtonTitle => _isNew
        ? LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Button_Add")
        : LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Button_Update");

    private IconUi ButtonIcon => _isNew ? IconUi.Plus : IconUi.Save;
    
    /// <summary>
    /// Returns without opening if the modal has not been captured yet, for example when this is
    /// called before the first render.
    /// </summary>
    public async Task OpenDialog(bool isNew)
    {
        if (_modal == null) return;
        _isNew = isNew;
        await _modal.OpenDialog();
    }

    [Parameter] [EditorRequired] public ExchangeOnlineRetentionPolicyUi Model { get; set; }
    //id organization
    [Parameter] public int? OrgItemId { get; set; }
    //create events for update local table
    [Parameter] public EventCallback OnSave { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }

    /// <summary>
    /// Data source for the tags table, so it runs on every table load and Reload. Blank-named tags
    /// are dropped from Model.Tags, and the result becomes the working list.
    /// </summary>
    private async Task<ExchangeOnlineRetentionPolicyTagUi[]> GetTags()
    {
        if (Model.Tags != null)
        {
            _tags = Model.Tags.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();
        }

        try
        {
            // If this call throws, the error is shown as a toast, and _allTags and _selectTagsList
            // keep their earlier values. The method still returns the working tags.
            var allTags = await RetentionPolicyController.GetRetentionPolicyTags(new RetentionPolicyTagFilter
            {
                OrgItemId = OrgItemId
            });

            _allTags = allTags;

            // Example: if the fetch returns tags A, B and C and the policy already has B, the
            // dropdown becomes placeholder, A, C.
            _selectTagsList = new[]
                {
                    new DropdownItem<string>(DEFAULT_SELECT_TAG_OPTION,
                        LocalizationHelper.Localize<RetentionPolicyEditor>(this, "SelectTagOption"))
                }
                .Union(allTags.Select(n => new DropdownItem<string>(n.Id, n.Name ?? "")).ToArray())
                .Where(x => _tags.TrueForAll(t => t.Id != x.Key))
                .ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }

        // A copy is returned, so the table never holds the list that later adds and deletes
        // change.
        return _tags.ToArray();
    }

    private async Task DeleteTag(string tagId)
    {
        // Rebuilds the list without the tag instead of changing it in place.
        _tags = _tags.Where(x => x.Id != tagId).ToList();
        // This must come before the reload, because GetTags rereads Model.Tags; without it the
        // deleted tag would come back. The reload also rebuilds the dropdown, so the removed tag
        // can be picked again.
        Model.Tags = _tags.ToArray();
        await _tagsTable.Reload(reloadFromZero: true);
    }

    private async Task OnAddTagClick()
    {
        try
        {
            // The spinner is disposed when this try block ends, whether it ends normally or by an
            // exception.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // When the placeholder is still selected, no fetched tag normally has its key, so
            // nothing is added and the table only reloads.
            var currentTag = _allTags.Find(x => x.Id == _tag);
            if (currentTag != null)
            {
                // The tag object is taken from the fetched list, so the working list holds the
                // same instance the table will show.
                _tags.Add(currentTag);
                Model.Tags = _tags.ToArray();   //update local table
                
                //update list of tags
                _selectTagsList = _selectTagsList.Where(x => x.Key != _tag).ToArray(); 
                // Resets the dropdown to the placeholder so the next click doesn't add the same
                // tag again.
                _tag = DEFAULT_SELECT_TAG_OPTION;
            }

            // Runs even when nothing was added. GetTags then rebuilds the dropdown with the same
            // exclusion rule.
            await _tagsTable.Reload(reloadFromZero: true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task OnAddNewClick()
    {
        try
        {
            // If validation fails, nothing is saved and the dialog stays open.
            if (await _form.Validate())
            {
                _isCreating = true;
                try
                {
                    await using var spinner = await JsHelper.ShowSpinner(JS);
                    // Model.Tags has to match the working list before Create sends Model.
                    Model.Tags = _tags.ToArray();   //add formed local tags to edit model
                    await RetentionPolicyController.Create(OrgItemId, Model);

                    // OnSave runs before the toast and the close so the parent can refresh its own
                    // list. If Create throws, none of these three steps run, and the dialog stays
                    // open with the error shown as a toast.
                    await OnSave.InvokeAsync();
                    await JsHelper.ToastSuccess(JS);
                    await CloseDialog();
                }
                finally
                {
                    // Runs even when Create throws, so the create button never stays in its
                    // loading state.
                    _isCreating = false;
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Follows the same order as OnAddNewClick, but uses Update and the _isUpdating flag.
    /// </summary>
    private async Task OnUpdateClick()
    {
        try
        {
            if (await _form.Validate())
            {
                _isUpdating = true;
                try
                {
                    await using var spinner = await JsHelper.ShowSpinner(JS);
                    Model.Tags = _tags.ToArray();   //add formed local tags to edit model
                    // Model.Id is not blank whenever this button is shown, so Update gets a model
                    // that already has an identifier.
                    await RetentionPolicyController.Update(OrgItemId, Model);

                    await OnSave.InvokeAsync();
                    await JsHelper.ToastSuccess(JS);
                    await CloseDialog();
                }
                finally
                {
                    _isUpdating = false;
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Closes the dialog before notifying the parent; neither step reverts changes already made to
    /// Model.Name or Model.Tags.
    /// </summary>
    private async Task OnCancelClick()
    {
        await CloseDialog();
        await OnCancel.InvokeAsync();
    }

    private async Task CloseDialog()
    {
        // The null check covers calls made before the modal reference is captured.
        if (_modal != null) await _modal.Close();
    }

    /// <summary>
    /// Sequence numbers are fixed per source position, as Blazor's diffing expects. Any new node
    /// needs a number that no other position in this component uses.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        // FormTitle is read on each render, so a change to _isNew shows up after the next
        // re-render.
        builder.AddComponentParameter(1, "Title", FormTitle);
        builder.AddComponentParameter(2, "ShowOkButton", false);
        builder.AddComponentParameter(3, "ShowCancelButton", false);
        builder.AddComponentParameter(4, "ShowMessageBox", false);
        // The dialog's own OK, Cancel and message box are turned off; the form content provides
        // the only buttons.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderForm);
        builder.AddComponentReferenceCapture(86, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", Model);
        // The EditContext passed in is not used; the content binds straight to Model.
        builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
        builder.AddComponentReferenceCapture(85, value => _form = (EditForm)value);
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(9);
        // The expression points at Model.Name so the label wrapper knows which model field it
        // describes.
        builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => Model.Name));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(nameBuilder =>
        {
            nameBuilder.OpenComponent<TextInput<string>>(12);
            nameBuilder.AddComponentParameter(13, "Value", Model.Name);
            // Manual two-way binding: every value from the input is written straight into
            // Model.Name.
            nameBuilder.AddComponentParameter(14, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Name = value));
            nameBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(15, "\n");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "retention-tags");
        builder.OpenComponent<SimpleTable<ExchangeOnlineRetentionPolicyTagUi>>(19);
        builder.AddComponentParameter(20, "Title",
            LocalizationHelper.Localize<RetentionPolicyEditor>(this, "RetentionPolicyTags"));
        builder.AddComponentParameter(21, "IconClass",
            IconsHelper.Class(Control.SpaceExchangeServer_Retentionpolicytag.Icon));
        // Passing GetTags as the data source means each Reload fetches the organization's tags
        // again.
        builder.AddComponentParameter(22, "Data", (Func<Task<ExchangeOnlineRetentionPolicyTagUi[]>>)GetTags);
        // Rows are sorted by tag name in ascending order by default.
        builder.AddComponentParameter(23, "DefaultOrderByAsc",
            (Expression<Func<ExchangeOnlineRetentionPolicyTagUi, object>>)(x => x.Name));
        builder.AddAttribute(24, "ActionsBar", (RenderFragment)RenderTagsActions);
        builder.AddAttribute(39, "Columns", (RenderFragment)RenderTagsColumns);
        builder.AddComponentReferenceCapture(56, value => _tagsTable = (ISimpleTable)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(57, "\n<br>");

        // A blank Model.Id means the policy does not exist yet, so only the create button renders.
        // For example, if _isNew is true but Model.Id is set, the update button renders with the
        // add text and plus icon.
        if (string.IsNullOrWhiteSpace(Model.Id))
        {
            builder.OpenComponent<Button>(58);
            builder.AddComponentParameter(59, "Class", "mr-2");
            builder.AddComponentParameter(60, "Type", ButtonType.Submit);
            builder.AddComponentParameter(61, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(62, "IconClass", Icons.Class(ButtonIcon, IconSize.Large));
            builder.AddComponentParameter(63, "IsLoading", _isCreating);
            builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, OnAddNewClick));
            // Access is set per action: Create on this button and Update on the update button.
            builder.AddComponentParameter(65, "Access", (AuthAccessType?)AuthAccessType.Create);
            builder.AddAttribute(66, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(67, ButtonTitle)));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(Model.Id))
        {
            builder.OpenComponent<Button>(68);
            builder.AddComponentParameter(69, "Type", ButtonType.Submit);
            builder.AddComponentParameter(70, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(71, "IconClass", Icons.Class(ButtonIcon, IconSize.Large));
            builder.AddComponentParameter(72, "IsLoading", _isUpdating);
            builder.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create(this, OnUpdateClick));
            builder.AddComponentParameter(74, "Access", (AuthAccessType?)AuthAccessType.Update);
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(76, ButtonTitle)));
            builder.CloseComponent();

            builder.AddMarkupContent(77, "\n");
            builder.OpenComponent<Button>(78);
            builder.AddComponentParameter(79, "Style", ButtonStyle.Light);
            builder.AddComponentParameter(80, "IconClass", "fas fa-times");
            // Bound to _isUpdating like the update button, so cancel shows loading while an update
            // runs.
            builder.AddComponentParameter(81, "IsLoading", _isUpdating);
            builder.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create(this, OnCancelClick));
            builder.AddAttribute(83, "ChildContent", (RenderFragment)(textBuilder =>
                textBuilder.AddContent(84, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Cancel"))));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Renders the dropdown and the add button above the tags table. Both work on the working list
    /// only, and nothing is saved until a save button is used.
    /// </summary>
    private void RenderTagsActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown<string>>(25);
        builder.AddComponentParameter(26, "Class", "mr-1");
        builder.AddComponentParameter(27, "Items", _selectTagsList);
        // SelectedKey and SelectedKeyChanged together bind the dropdown to _tag by hand.
        builder.AddComponentParameter(28, "SelectedKey", _tag);
        builder.AddComponentParameter(29, "SelectedKeyChanged",
            EventCallback.Factory.Create<string>(this, value => _tag = value));
        builder.CloseComponent();

        builder.AddMarkupContent(30, "\n");
        builder.OpenComponent<Button>(31);
        builder.AddComponentParameter(32, "Class", "mr-2");
        // Uses ButtonType.Button, while the policy save buttons use Submit.
        builder.AddComponentParameter(33, "Type", ButtonType.Button);
        builder.AddComponentParameter(34, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(35, "IconClass", IconsService.Class(IconUi.Add, IconSize.Large));
        builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, OnAddTagClick));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(textBuilder =>
            textBuilder.AddContent(38, LocalizationHelper.Localize<RetentionPolicyEditor>(this, "AddTag"))));
        builder.CloseComponent();
    }

    private void RenderTagsColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeOnlineRetentionPolicyTagUi>>(40);
        builder.AddComponentParameter(41, "Title",
            LocalizationHelper.Localize<RetentionPolicyEditor>(this, "TagColumnTitle"));
        builder.AddComponentParameter(42, "For",
            (Expression<Func<ExchangeOnlineRetentionPolicyTagUi, object>>)(x => x.Name));
        builder.AddComponentParameter(43, "Sortable", true);
        builder.AddAttribute(44, "ChildContent", (RenderFragment<ExchangeOnlineRetentionPolicyTagUi>)(tag =>
            tagBuilder => tagBuilder.AddContent(45, tag.Name)));
        builder.CloseComponent();

        builder.AddMarkupContent(46, "\n");
        builder.OpenComponent<SimpleColumn<ExchangeOnlineRetentionPolicyTagUi>>(47);
        builder.AddComponentParameter(48, "Width", 100);
        builder.AddComponentParameter(49, "Title",
            LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Action"));
        builder.AddAttribute(50, "ChildContent", (RenderFragment<ExchangeOnlineRetentionPolicyTagUi>)(tag =>
            actionBuilder =>
            {
                actionBuilder.OpenComponent<LinkButton>(51);
                actionBuilder.AddComponentParameter(52, "Class", "mr-2");
                actionBuilder.AddComponentParameter(53, "IconClass", "far fa-trash-alt fa-lg");
                actionBuilder.AddComponentParameter(54, "Title",
                    LocalizationHelper.Localize<RetentionPolicyEditor>(this, "Delete"));
                actionBuilder.AddComponentParameter(55, "OnClick",
                    EventCallback.Factory.Create(this, () => DeleteTag(tag.Id)));
                actionBuilder.CloseComponent();
            }));
        builder.CloseComponent();
    }
}
