/*
 * Shows Intune device templates for one platform in a modal dialog with a selectable, sortable
 * table, and hands the chosen rows to the parent. The table fetches each page through
 * GetIntuneTemplates, which merges the table's paging state with a filter built from
 * CurrentTemplateId and Platform before calling the devices controller. The selection is held in
 * _selectedTemplates until OK raises AddSelectedClicked and closes the dialog. The dialog and
 * table references are captured only while rendering, so Reload, OpenDialog and CloseDialog do
 * nothing before the first render.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class IntuneTemplatesSelector : ComponentBase
{
    ModalDialog _modalDialog;
    SimpleTable<IntuneDeviceTemplateUi> _table;

    /// <summary>
    /// Starts empty, so pressing OK with nothing selected passes an empty array rather than null.
    /// </summary>
    IntuneDeviceTemplateUi[] _selectedTemplates = [];
    
    [Parameter]
    public EventCallback<IntuneDeviceTemplateUi[]> AddSelectedClicked { get; set; }
    
    [Parameter]
    public int? CurrentTemplateId { get; set; }
    
    [Parameter, EditorRequired]
    public IntuneSettingsPlatformTypeUi Platform { get; set; }
    
    [Inject]
    IDevicesController Controller { get; set; }
    
    [Inject]
    IJSRuntime Js { get; set; }
    
    /// <summary>
    /// A new filter is built on each access, so every page request uses the current parameter
    /// values; Platforms always holds just the single Platform.
    /// </summary>
    IntuneTemplatesPagedFilter Filter => new()
    {
        TemplateId = CurrentTemplateId,
        Platforms = [Platform]
    };

    public async Task Reload()
    {
        // The reference is assigned by the capture in BuildRenderTree, so a call before the first
        // render silently does nothing.
        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Any exception is shown as a toast and an empty paged result is returned instead, so the
    /// table renders with no rows rather than failing.
    /// </summary>
    async Task<SimpleTablePagedData<IntuneDeviceTemplateUi>> GetIntuneTemplates(SimpleTablePagedFilter filter)
    {
        try
        {
            return await TableDataHelper.ForSimpleTable(
                Controller.GetIntuneDeviceTemplates(TableDataHelper.ToDto(filter, Filter)));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        return new();
    }
    
    public async Task OpenDialog()
    {
        if (_modalDialog is not null)
        {
            await _modalDialog.OpenDialog();
        }
    }

    public async Task CloseDialog()
    {
        if (_modalDialog is not null)
        {
            await _modalDialog.Close();
        }
    }
    
    async Task SaveClicked()
    {
        // Leaves without raising AddSelectedClicked if the dialog was never rendered.
        if (_modalDialog is null)
        {
            return;
        }

        // Awaited before closing, so the parent finishes handling the selection while the dialog
        // is still open.
        await AddSelectedClicked.InvokeAsync(_selectedTemplates);

        await _modalDialog.Close();
    }

    void SelectionChanged(IntuneDeviceTemplateUi[] selectedTemplates)
    {
        // Replaces the stored selection with the full array the table reports rather than merging
        // it.
        _selectedTemplates = selectedTemplates;
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor can match elements between renders; only
    /// their order and stability matter, which is why gaps such as 25 are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Form.Title"));
        builder.AddComponentParameter(2, "Width", "70%");
        builder.AddComponentParameter(3, "ShowOkButton", true);
        builder.AddComponentParameter(4, "OnOkButtonClick", EventCallback.Factory.Create(this, SaveClicked));
        builder.AddComponentParameter(5, "OkButtonCaption", LocalizationHelper.Localize(this, "Button.Add"));
        builder.AddComponentParameter(6, "ShowCancelButton", true);
        builder.AddComponentParameter(7, "ShowMessageBox", false);
        builder.AddComponentParameter(8, "CloseOnOk", true);
        // The dialog body is the templates table, built lazily as a render fragment.
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<SimpleTable<IntuneDeviceTemplateUi>>(10);
            // Wrapped in a lambda so each page request goes through the error handling in
            // GetIntuneTemplates.
            dialogContent.AddComponentParameter(11, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<IntuneDeviceTemplateUi>>>(filter => GetIntuneTemplates(filter)));
            dialogContent.AddComponentParameter(12, "FilterValueFormat", "{0}");
            dialogContent.AddComponentParameter(13, "DefaultOrderByAsc",
                (Expression<Func<IntuneDeviceTemplateUi, object>>)(i => i.Name));
            dialogContent.AddComponentParameter(14, "Selectable", true);
            dialogContent.AddComponentParameter(15, "OnSelectedChanged",
                EventCallback.Factory.Create<IntuneDeviceTemplateUi[]>(this, SelectionChanged));
            dialogContent.AddComponentParameter(16, "ShowInPanel", false);
            dialogContent.AddAttribute(17, "Columns", (RenderFragment)(columns =>
            {
                // Name column, the only one that is sortable and searchable.
                columns.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(18);
                columns.AddComponentParameter(19, "Class", "w-75");
                columns.AddComponentParameter(20, "For", (Expression<Func<IntuneDeviceTemplateUi, object>>)(x => x.Name));
                columns.AddComponentParameter(21, "Sortable", true);
                columns.AddComponentParameter(22, "Searchable", true);
                columns.AddAttribute(23, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
                {
                    cell.AddContent(24, context.Name);
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(26);
                columns.AddComponentParameter(27, "Class", "w-25");
                // BaselinePolicy is shown as a disabled checkbox, so it is read-only in this
                // dialog.
                columns.AddComponentParameter(28, "For", (Expression<Func<IntuneDeviceTemplateUi, object>>)(x => x.BaselinePolicy));
                columns.AddAttribute(29, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
                {
                    cell.OpenComponent<CheckBox>(30);
                    cell.AddComponentParameter(31, "Disabled", true);
                    cell.AddComponentParameter(32, "Checked", context.BaselinePolicy);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // Stores the table instance so Reload can ask it to fetch again.
            dialogContent.AddComponentReferenceCapture(33, value => _table = (SimpleTable<IntuneDeviceTemplateUi>)value);
            dialogContent.CloseComponent();
        }));
        // Stores the dialog instance used by OpenDialog, CloseDialog and SaveClicked.
        builder.AddComponentReferenceCapture(34, value => _modalDialog = (ModalDialog)value);
        builder.CloseComponent();
    }
}
