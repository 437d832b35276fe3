/*
 * A Blazor component that edits the MIME type mappings of a web virtual directory in an editable
 * table. On initialization it copies the model's mappings into a private list, and the table reads
 * its rows from that list through GetMimeMaps. The add and remove buttons change the list and then
 * ask the table, held through a captured component reference, to reload. The text inputs write
 * edits straight onto the row objects. A parent calls GetNonEmptyMimeMaps to collect the complete,
 * trimmed rows, because added or removed rows never reach Model.MimeMaps from here.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;

public class MimeTypesTab : ComponentBase
{
    /// <summary>
    /// Supplies the CSS classes for the add and delete icons.
    /// </summary>
    [Inject]
    private IconsService Icon { get; set; } = null!;

    /// <summary>
    /// The parent must set this before initialization, since OnInitialized reads its MimeMaps at
    /// once.
    /// </summary>
    [Parameter, EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; } = null!;

    /// <summary>
    /// The working set of rows shown by the table. Adding and deleting rows change only this list,
    /// never Model.MimeMaps.
    /// </summary>
    private readonly List<MimeMapUi> _mimeMapsList = new List<MimeMapUi>();

    /// <summary>
    /// Runs once per component instance. A later change to Model from the parent does not reload
    /// the list.
    /// </summary>
    protected override void OnInitialized()
    {
        // A null MimeMaps leaves the list empty, so the tab starts with no rows.
        if (Model.MimeMaps != null)
        {
            _mimeMapsList.AddRange(Model.MimeMaps);
        }
    }

    /// <summary>
    /// The sequence numbers are fixed literals so that Blazor's diffing can match frames between
    /// renders. Any edit must keep them unique within this method and in source order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "ssl-tab");
        builder.AddAttribute(2, "aria-label", LocalizationHelper.Localize<MimeTypesTab>(this, "Title", null));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ssl-tab-table ssl-tab-table--first");
        builder.OpenComponent<SimpleTable<MimeMapUi>>(5);
        // The table receives a delegate rather than the rows, so each call it makes gets a fresh
        // snapshot of _mimeMapsList.
        builder.AddComponentParameter(6, "Data", new Func<Task<MimeMapUi[]>>(GetMimeMaps));
        builder.AddComponentParameter(7, "ShowInPanel", false);
        builder.AddComponentParameter(8, "ShowPageSize", false);
        builder.AddComponentParameter(9, "ShowColumnVisibility", false);
        builder.AddComponentParameter(10, "ActionsBar", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenComponent<Button>(11);
            actionsBuilder.AddComponentParameter(12, "Style", ButtonStyle.Secondary);
            actionsBuilder.AddComponentParameter(13, "Access", (AuthAccessType?)AuthAccessType.Edit);
            actionsBuilder.AddComponentParameter(14, "IconClass", Icon.Class(IconUi.Add, IconSize.Small));
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after AddRow completes.
            actionsBuilder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, AddRow));
            actionsBuilder.AddComponentParameter(16, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(17, LocalizationHelper.Localize<MimeTypesTab>(this, "AddMimeMap", null));
            }));
            actionsBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(18, "EmptyTemplate", (RenderFragment)(emptyBuilder =>
        {
            emptyBuilder.OpenElement(19, "div");
            emptyBuilder.AddAttribute(20, "class", "ssl-tab-empty");
            emptyBuilder.AddMarkupContent(21, "<img src=\"img/ufo-empty-state.svg\" alt class=\"ssl-tab-empty-img\">\r\n                    ");
            emptyBuilder.OpenElement(22, "span");
            emptyBuilder.AddAttribute(23, "class", "ssl-tab-empty-title");
            emptyBuilder.AddContent(24, LocalizationHelper.Localize<MimeTypesTab>(this, "Empty", null));
            emptyBuilder.CloseElement();
            emptyBuilder.AddMarkupContent(25, "\r\n                    ");
            emptyBuilder.OpenElement(26, "span");
            emptyBuilder.AddAttribute(27, "class", "ssl-tab-empty-hint");
            emptyBuilder.AddContent(28, LocalizationHelper.Localize<MimeTypesTab>(this, "EmptyHint", null));
            emptyBuilder.CloseElement();
            emptyBuilder.CloseElement();
        }));
        builder.AddComponentParameter(29, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<MimeMapUi>>(30);
            // Binds the column to the Extension property of each row.
            columnsBuilder.AddComponentParameter(31, "For", (Expression<Func<MimeMapUi, object>>)(i => i.Extension));
            columnsBuilder.AddComponentParameter(32, "Width", (int?)48);
            columnsBuilder.AddComponentParameter(33, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(34, "Class", "ssl-col-half");
            columnsBuilder.AddComponentParameter(35, "ChildContent", (RenderFragment<MimeMapUi>)(mimeMap => cellBuilder =>
            {
                cellBuilder.OpenComponent<TextInput<string>>(36);
                cellBuilder.AddComponentParameter(37, "Value", mimeMap.Extension);
                // Writes each keystroke's committed value directly onto the row object, so later
                // calls to GetNonEmptyMimeMaps see it without any save step.
                cellBuilder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => mimeMap.Extension = value));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(39, "\r\n                ");
            columnsBuilder.OpenComponent<SimpleColumn<MimeMapUi>>(40);
            columnsBuilder.AddComponentParameter(41, "For", (Expression<Func<MimeMapUi, object>>)(i => i.MimeType));
            columnsBuilder.AddComponentParameter(42, "Width", (int?)48);
            columnsBuilder.AddComponentParameter(43, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(44, "Class", "ssl-col-half");
            columnsBuilder.AddComponentParameter(45, "ChildContent", (RenderFragment<MimeMapUi>)(mimeMap => cellBuilder =>
            {
                cellBuilder.OpenComponent<TextInput<string>>(46);
                cellBuilder.AddComponentParameter(47, "Value", mimeMap.MimeType);
                cellBuilder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => mimeMap.MimeType = value));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(49, "\r\n                ");
            columnsBuilder.OpenComponent<SimpleColumn<MimeMapUi>>(50);
            columnsBuilder.AddComponentParameter(51, "Title", LocalizationHelper.Localize<MimeTypesTab>(this, "Actions", null));
            columnsBuilder.AddComponentParameter(52, "Class", "ssl-col-actions");
            // The widths total 48 + 48 + 4 = 100 percent across the three columns.
            columnsBuilder.AddComponentParameter(53, "Width", (int?)4);
            columnsBuilder.AddComponentParameter(54, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(55, "Collapsible", false);
            columnsBuilder.AddComponentParameter(56, "Align", (ColumnAlign?)ColumnAlign.Center);
            columnsBuilder.AddComponentParameter(57, "ChildContent", (RenderFragment<MimeMapUi>)(mimeMap => cellBuilder =>
            {
                cellBuilder.OpenComponent<Tooltip>(58);
                cellBuilder.AddComponentParameter(59, "Title", LocalizationHelper.Localize<MimeTypesTab>(this, "Remove", null));
                cellBuilder.AddComponentParameter(60, "Placement", TooltipPlacement.Top);
                cellBuilder.AddComponentParameter(61, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<LinkButton>(62);
                    tooltipBuilder.AddComponentParameter(63, "Class", "ssl-row-action");
                    tooltipBuilder.AddComponentParameter(64, "IconClass", Icon.Class(IconUi.Delete, IconSize.Small));
                    tooltipBuilder.AddComponentParameter(65, "Access", (AuthAccessType?)AuthAccessType.Edit);
                    // The lambda captures this row's own object, so DeleteRow receives exactly the
                    // instance displayed in that row.
                    tooltipBuilder.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, () => DeleteRow(mimeMap)));
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        // The reference is assigned during the first render. AddRow and DeleteRow depend on it,
        // and they can only be triggered by buttons that exist after that render.
        builder.AddComponentReferenceCapture(67, value => _tableRef = (SimpleTable<MimeMapUi>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    #region Public Methods

    /// <summary>
    /// Keeps only rows whose Extension and MimeType both contain non-whitespace text, then trims
    /// both values. For example, {" .json ", "application/json"} is returned as {".json",
    /// "application/json"}, while {".txt", "  "} is left out. An empty list yields an empty array.
    /// </summary>
    public MimeMapUi[] GetNonEmptyMimeMaps()
    {
        var result = _mimeMapsList
            .Where(i => !string.IsNullOrWhiteSpace(i.Extension) && !string.IsNullOrWhiteSpace(i.MimeType))
            .ToArray();
        // The trimming changes the shared row objects in place, so the table's inputs also show
        // the trimmed text on their next render.
        foreach (var item in result)
        {
            item.Extension = item.Extension?.Trim();
            item.MimeType = item.MimeType?.Trim();
        }
        return result;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Set by the reference capture in BuildRenderTree; null until the first render.
    /// </summary>
    private ISimpleTable _tableRef = null!;

    /// <summary>
    /// Returning a copy keeps the array the table holds unaffected when rows are later added or
    /// removed.
    /// </summary>
    private Task<MimeMapUi[]> GetMimeMaps()
    {
        return Task.FromResult(_mimeMapsList.ToArray());
    }

    /// <summary>
    /// The new row starts with empty strings, so its inputs render blank. GetNonEmptyMimeMaps skips
    /// it until both fields are filled.
    /// </summary>
    private async Task AddRow()
    {
        _mimeMapsList.Add(new MimeMapUi
        {
            Extension = string.Empty,
            MimeType = string.Empty
        });
        // The table pulls data through GetMimeMaps, so it must be told to reload before the new
        // row appears.
        await _tableRef.Reload(false);
    }

    private async Task DeleteRow(MimeMapUi mimeMap)
    {
        // Removes the first entry equal to the given row. If that row is already gone, Remove
        // returns false and the reload still runs.
        _mimeMapsList.Remove(mimeMap);
        await _tableRef.Reload(false);
    }
    #endregion
}
