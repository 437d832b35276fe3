/*
 * Shows a modal dialog with a paged, selectable table of Intune settings, narrowed by a category
 * dropdown. Categories are loaded once at initialization, with "All" placed first. The table pulls
 * each page through GetIntuneSettings, which reads the current category at call time. A category
 * change stores the key and reloads the table. The dialog and table references are captured only
 * during rendering, so OpenDialog, CloseDialog and Reload do nothing before the first render. On
 * OK, the rows selected last are handed to AddSelectedClicked and the dialog closes.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Radzen;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class IntuneSettingsSelector : ComponentBase
{
    /// <summary>
    /// Sentinel category sent to the controller as the "no filter" value. It is also the fallback
    /// whenever no category is set.
    /// </summary>
    private const string AllCategories = "All";
    
    private ModalDialog? _modalDialog;
    
    [Inject] private IDevicesController Controller { get; set; } = null!;

    [Inject] private IJSRuntime Js { get; set; } = null!;
    
    private IEnumerable<DropdownItem<string>>? _categories;
    
    private SimpleTable<IntuneSettingUi>? _table;
    
    /// <summary>
    /// Replaced wholesale by SelectionChanged on every table selection change. It starts empty, so
    /// OK with nothing selected passes an empty array.
    /// </summary>
    private IntuneSettingUi[] _selectedSettings = [];
    
    /// <summary>
    /// Stays empty if loading categories fails. GetIntuneSettings then sends AllCategories in its
    /// place.
    /// </summary>
    private string _selectedCategory = string.Empty;
    
    [Parameter]
    [EditorRequired]
    public IntuneSettingsPlatformTypeUi Platform { get; set; }
    
    [Parameter]
    public EventCallback<IntuneSettingUi[]> AddSelectedClicked { get; set; }
    
    [Parameter]
    public int TemplateId { get; set; }
    
    [Parameter]
    public int IntuneDeviceTemplateId { get; set; }
    
    public async Task Reload()
    {
        if (_table != null)
        {
            await _table.Reload();            
        }
    }
    
    /// <summary>
    /// Example: if the controller returns ["VPN", "Wi-Fi"], the dropdown lists All, VPN and Wi-Fi,
    /// each using the same string as key and label. All is preselected.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        try
        {
            var categories = new List<string>
            {
                AllCategories
            };
        
            categories.AddRange(await Controller.GetIntuneSettingsCategories());
            _categories = categories.Select(x => new DropdownItem<string>(x, x)).ToArray();
            _selectedCategory = AllCategories;
        }
        catch (Exception e)
        {
            // After an error, _categories stays null, so the dropdown gets no items, but the table
            // still loads with the All category.
            await ErrorHelper.ToastError(Js, e);
        }
    }
    
    private async Task<SimpleTablePagedData<IntuneSettingUi>> GetIntuneSettings(SimpleTablePagedFilter filter)
    {
        try
        {
            // A positive TemplateId selects GetIntuneSettings. Otherwise, IntuneDeviceTemplateId
            // goes to GetIntuneSettingsForTemplate. Both receive the same paging filter, platform
            // and category.
            if (TemplateId > 0)
            {
                return await TableDataHelper.ForSimpleTable(Controller.GetIntuneSettings(TableDataHelper.ToDto(filter), TemplateId, Platform, string.IsNullOrEmpty(_selectedCategory) ? AllCategories : _selectedCategory));
            }

            return await TableDataHelper.ForSimpleTable(Controller.GetIntuneSettingsForTemplate(TableDataHelper.ToDto(filter), IntuneDeviceTemplateId, Platform, string.IsNullOrEmpty(_selectedCategory) ? AllCategories : _selectedCategory));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached only after an exception has been toasted. The table then shows an empty page
        // instead of failing.
        return new SimpleTablePagedData<IntuneSettingUi>();
    }
    
    public async Task OpenDialog()
    {
        if (_modalDialog != null)
        {
            await _modalDialog.OpenDialog();
        }
    }
    
    public async Task CloseDialog()
    {
        if (_modalDialog != null)
        {
            await _modalDialog.Close();
        }
    }
    
    /// <summary>
    /// If the dialog has not been rendered yet, nothing is passed on. Otherwise the callback is
    /// awaited before the dialog closes, so the parent handles the selection while the dialog is
    /// still open.
    /// </summary>
    private async Task SaveClicked()
    {
        if (_modalDialog == null)
        {
            return;
        }

        await AddSelectedClicked.InvokeAsync(_selectedSettings);
        await _modalDialog.Close();
    }
    
    private void SelectionChanged(IntuneSettingUi[] selectedSettings)
    {
        _selectedSettings = selectedSettings;
    }
    
    private async Task CategoryChanged(DropdownItem<string> item)
    {
        // A null key falls back to All. The reload is needed because the table only calls
        // GetIntuneSettings again when Reload runs.
        _selectedCategory = item.Key ?? AllCategories;
        
        if (_table != null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor can diff renders. They must stay constant and
    /// unique within each builder if elements are added or moved.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddAttribute(1, "Title", LocalizationHelper.Localize(this, "Form.Title"));
        builder.AddAttribute(2, "Width", "70%");
        builder.AddAttribute(3, "ShowOkButton", true);
        builder.AddAttribute(4, "OnOkButtonClick", EventCallback.Factory.Create(this, SaveClicked));
        builder.AddAttribute(5, "OkButtonCaption", LocalizationHelper.Localize(this, "Button.Add"));
        builder.AddAttribute(6, "ShowCancelButton", true);
        builder.AddAttribute(7, "ShowMessageBox", false);
        builder.AddAttribute(8, "CloseOnOk", true);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            dialogBuilder.OpenComponent<SimpleTable<IntuneSettingUi>>(10);
            // The lambda reads _selectedCategory, TemplateId and Platform each time a page is
            // requested, not when the tree is built.
            dialogBuilder.AddAttribute(11, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<IntuneSettingUi>>>(filter => GetIntuneSettings(filter)));
            dialogBuilder.AddAttribute(12, "FilterValueFormat", "{0}");
            dialogBuilder.AddAttribute(13, "DefaultOrderByAsc", (Expression<Func<IntuneSettingUi, object>>)(i => i.Name));
            dialogBuilder.AddAttribute(14, "Selectable", true);
            dialogBuilder.AddAttribute(15, "OnSelectedChanged", EventCallback.Factory.Create<IntuneSettingUi[]>(this, SelectionChanged));
            dialogBuilder.AddAttribute(16, "ShowInPanel", false);
            dialogBuilder.AddAttribute(17, "ActionsBar", (RenderFragment)(actionsBuilder =>
            {
                actionsBuilder.OpenComponent<EditorWithLabel>(18);
                actionsBuilder.AddAttribute(19, "Label", LocalizationHelper.Localize(this, "Label.Category"));
                actionsBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenElement(21, "div");
                    editorBuilder.OpenComponent<Dropdown<string>>(22);
                    editorBuilder.AddAttribute(23, "Class", "mr-1");
                    // SelectedKey and Items are read on every render, so the dropdown reflects the
                    // category loaded in OnInitializedAsync once the component rerenders.
                    editorBuilder.AddAttribute(24, "SelectedKey", _selectedCategory);
                    editorBuilder.AddAttribute(25, "Items", _categories);
                    editorBuilder.AddAttribute(26, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, CategoryChanged));
                    editorBuilder.CloseComponent();
                    editorBuilder.CloseElement();
                }));
                actionsBuilder.CloseComponent();
            }));
            dialogBuilder.AddAttribute(27, "Columns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<SimpleColumn<IntuneSettingUi>>(28);
                columnsBuilder.AddAttribute(29, "Class", "w-50");
                // Sorting and searching go by Name, but the cell shows DisplayName, so the visible
                // text can differ from the sort key.
                columnsBuilder.AddAttribute(30, "For", (Expression<Func<IntuneSettingUi, object>>)(x => x.Name));
                columnsBuilder.AddAttribute(31, "Sortable", true);
                columnsBuilder.AddAttribute(32, "Searchable", true);
                // Column widths are 40, 20 and 30 percent, which leaves 10 percent of the table
                // unassigned.
                columnsBuilder.AddAttribute(33, "Width", (int?)40);
                columnsBuilder.AddAttribute(34, "WidthUnit", SizeUnit.Percent);
                columnsBuilder.AddAttribute(35, "ChildContent", (RenderFragment<IntuneSettingUi>)(context => cellBuilder =>
                {
                    cellBuilder.AddContent(36, context.DisplayName);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<SimpleColumn<IntuneSettingUi>>(38);
                columnsBuilder.AddAttribute(39, "Class", "w-25");
                columnsBuilder.AddAttribute(40, "For", (Expression<Func<IntuneSettingUi, object>>)(x => x.Category));
                columnsBuilder.AddAttribute(41, "Sortable", true);
                columnsBuilder.AddAttribute(42, "Searchable", true);
                columnsBuilder.AddAttribute(43, "Width", (int?)20);
                columnsBuilder.AddAttribute(44, "WidthUnit", SizeUnit.Percent);
                columnsBuilder.AddAttribute(45, "ChildContent", (RenderFragment<IntuneSettingUi>)(context => cellBuilder =>
                {
                    cellBuilder.AddContent(46, context.Category);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<SimpleColumn<IntuneSettingUi>>(48);
                columnsBuilder.AddAttribute(49, "Class", "w-50");
                columnsBuilder.AddAttribute(50, "For", (Expression<Func<IntuneSettingUi, object>>)(x => x.SettingId));
                columnsBuilder.AddAttribute(51, "Sortable", true);
                columnsBuilder.AddAttribute(52, "Searchable", true);
                columnsBuilder.AddAttribute(53, "Width", (int?)30);
                columnsBuilder.AddAttribute(54, "WidthUnit", SizeUnit.Percent);
                columnsBuilder.AddAttribute(55, "ChildContent", (RenderFragment<IntuneSettingUi>)(context => cellBuilder =>
                {
                    cellBuilder.AddContent(56, context.SettingId);
                }));
                columnsBuilder.CloseComponent();
            }));
            // The cast assumes the captured component is this SimpleTable. The captured reference
            // is what Reload and CategoryChanged use.
            dialogBuilder.AddComponentReferenceCapture(57, value => _table = (SimpleTable<IntuneSettingUi>)value);
            dialogBuilder.CloseComponent();
        }));
        // Sets _modalDialog, which OpenDialog, CloseDialog and SaveClicked check for null.
        builder.AddComponentReferenceCapture(58, value => _modalDialog = (ModalDialog)value);
        builder.CloseComponent();
    }
}
