/*
 * Renders an editable table of HTTP header key/value rows for a web virtual directory model. The
 * rows live in a private working list, filled once from Model.HttpHeaders when the component
 * initializes. The table reads rows through GetHttpHeaders. Each text input writes edits straight
 * into its row object, so typing needs no table reload. Adding or deleting a row changes the list
 * and then reloads the table through the captured reference. A caller collects the result with
 * GetNonEmptyHttpHeaders, which drops incomplete rows and trims the rest in place.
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

public class CustomHeadersTab : ComponentBase
{
    /// <summary>
    /// Set by the reference capture during rendering, so AddRow and DeleteRow can only use it after
    /// the table has rendered once.
    /// </summary>
    private ISimpleTable _tableRef;

    [Parameter, EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; }

    /// <summary>
    /// Holds the same HttpHeaderUi instances as Model.HttpHeaders. Editing a seeded row therefore
    /// also changes the model's objects, but adding or removing rows changes only this list.
    /// </summary>
    private readonly List<HttpHeaderUi> _httpHeadersList = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "ssl-tab");
        builder.AddAttribute(2, "aria-label", LocalizationHelper.Localize(this, "Title", null));

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ssl-tab-table ssl-tab-table--first");

        builder.OpenComponent<SimpleTable<HttpHeaderUi>>(5);
        // The table calls this delegate to fetch its rows, so it sees list changes only when it
        // reloads.
        builder.AddComponentParameter(6, "Data", new Func<Task<HttpHeaderUi[]>>(GetHttpHeaders));
        builder.AddComponentParameter(7, "ShowInPanel", false);
        builder.AddComponentParameter(8, "ShowPageSize", false);
        builder.AddComponentParameter(9, "ShowColumnVisibility", false);
        builder.AddAttribute(10, "ActionsBar", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Button>(11);
            actions.AddComponentParameter(12, "Style", ButtonStyle.Secondary);
            actions.AddComponentParameter(13, "Access", (AuthAccessType?)AuthAccessType.Write);
            actions.AddComponentParameter(14, "IconClass", Icon.Class(IconUi.Plus, IconSize.Small));
            // An EventCallback created with this component as receiver re-renders the component
            // after AddRow completes.
            actions.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, AddRow));
            actions.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                content.AddContent(17, LocalizationHelper.Localize(this, "AddCustomHeader", null))));
            actions.CloseComponent();
        }));
        builder.AddAttribute(18, "EmptyTemplate", (RenderFragment)(empty =>
        {
            empty.OpenElement(19, "div");
            empty.AddAttribute(20, "class", "ssl-tab-empty");
            empty.AddMarkupContent(21, "<img src=\"img/ufo-empty-state.svg\" alt class=\"ssl-tab-empty-img\">");
            empty.OpenElement(22, "span");
            empty.AddAttribute(23, "class", "ssl-tab-empty-title");
            empty.AddContent(24, LocalizationHelper.Localize(this, "Empty", null));
            empty.CloseElement();
            empty.OpenElement(26, "span");
            empty.AddAttribute(27, "class", "ssl-tab-empty-hint");
            empty.AddContent(28, LocalizationHelper.Localize(this, "EmptyHint", null));
            empty.CloseElement();
            empty.CloseElement();
        }));
        builder.AddAttribute(29, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<HttpHeaderUi>>(30);
            // Ties the column to the Key property, while the cell content below renders an
            // editable input instead of plain text.
            columns.AddComponentParameter(31, "For", (Expression<Func<HttpHeaderUi, object>>)(i => i.Key));
            columns.AddComponentParameter(32, "Width", (int?)48);
            columns.AddComponentParameter(33, "WidthUnit", SizeUnit.Percent);
            columns.AddComponentParameter(34, "Class", "ssl-col-half");
            columns.AddAttribute(35, "ChildContent", (RenderFragment<HttpHeaderUi>)(header => cell =>
            {
                cell.OpenComponent<TextInput<string>>(36);
                cell.AddComponentParameter(37, "Value", header.Key);
                // The setter mutates the row object in place, which is what lets
                // GetNonEmptyHttpHeaders see typed values without any other sync step.
                cell.AddComponentParameter(38, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => header.Key = value));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<HttpHeaderUi>>(40);
            columns.AddComponentParameter(41, "For", (Expression<Func<HttpHeaderUi, object>>)(i => i.Value));
            columns.AddComponentParameter(42, "Width", (int?)48);
            columns.AddComponentParameter(43, "WidthUnit", SizeUnit.Percent);
            columns.AddComponentParameter(44, "Class", "ssl-col-half");
            columns.AddAttribute(45, "ChildContent", (RenderFragment<HttpHeaderUi>)(header => cell =>
            {
                cell.OpenComponent<TextInput<string>>(46);
                cell.AddComponentParameter(47, "Value", header.Value);
                // The same in-place write as the key column, here for Value.
                cell.AddComponentParameter(48, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => header.Value = value));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<HttpHeaderUi>>(50);
            columns.AddComponentParameter(51, "Title", LocalizationHelper.Localize(this, "Actions", null));
            columns.AddComponentParameter(52, "Class", "ssl-col-actions");
            // Together with the two 48% columns this adds up to exactly 100% (48 + 48 + 4).
            columns.AddComponentParameter(53, "Width", (int?)4);
            columns.AddComponentParameter(54, "WidthUnit", SizeUnit.Percent);
            columns.AddComponentParameter(55, "Collapsible", false);
            columns.AddComponentParameter(56, "Align", (ColumnAlign?)ColumnAlign.Center);
            columns.AddAttribute(57, "ChildContent", (RenderFragment<HttpHeaderUi>)(header => cell =>
            {
                cell.OpenComponent<Tooltip>(58);
                cell.AddComponentParameter(59, "Title", LocalizationHelper.Localize(this, "Remove", null));
                cell.AddComponentParameter(60, "Placement", TooltipPlacement.Top);
                cell.AddAttribute(61, "ChildContent", (RenderFragment)(tip =>
                {
                    tip.OpenComponent<LinkButton>(62);
                    tip.AddComponentParameter(63, "Class", "ssl-row-action");
                    tip.AddComponentParameter(64, "IconClass", Icon.Class(IconUi.Trash, IconSize.Small));
                    tip.AddComponentParameter(65, "Access", (AuthAccessType?)AuthAccessType.Write);
                    // The lambda captures this row's instance, so the click removes that row and
                    // no other.
                    tip.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, () => DeleteRow(header)));
                    tip.CloseComponent();
                }));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        // The cast assumes the captured component is the SimpleTable opened above, which it is
        // because the capture is attached to that component.
        builder.AddComponentReferenceCapture(67, value => _tableRef = (SimpleTable<HttpHeaderUi>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OnInitialized runs once per component instance, so a later change to the Model parameter
    /// does not reseed the list. A null HttpHeaders leaves the list empty and the empty template
    /// shows.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Model.HttpHeaders != null)
        {
            _httpHeadersList.AddRange(Model.HttpHeaders);
        }
    }

    /// <summary>
    /// A row is kept only if both Key and Value contain non-whitespace text. For example, {" X-A ",
    /// " 1 "} and {"X-B", "  "} yield one row, {"X-A", "1"}. The trim mutates the shared row
    /// objects, so the list and the table also hold trimmed values afterwards.
    /// </summary>
    public HttpHeaderUi[] GetNonEmptyHttpHeaders()
    {
        var result = _httpHeadersList
            .Where(i => !string.IsNullOrWhiteSpace(i.Key) && !string.IsNullOrWhiteSpace(i.Value))
            .ToArray();

        foreach (var header in result)
        {
            header.Key = header.Key?.Trim();
            header.Value = header.Value?.Trim();
        }

        return result;
    }

    private Task<HttpHeaderUi[]> GetHttpHeaders()
    {
        // ToArray hands the table a snapshot of the list. Later additions or removals only appear
        // after a reload.
        return Task.FromResult(_httpHeadersList.ToArray());
    }

    private async Task AddRow()
    {
        // New rows start as empty strings, so GetNonEmptyHttpHeaders leaves them out until the
        // user fills in both fields.
        _httpHeadersList.Add(new HttpHeaderUi
        {
            Key = string.Empty,
            Value = string.Empty
        });

        await _tableRef.Reload(false);
    }

    private async Task DeleteRow(HttpHeaderUi header)
    {
        // List.Remove takes out the first element that matches by Equals. If none matches, the
        // list is unchanged and the reload just redraws the same rows.
        _httpHeadersList.Remove(header);
        await _tableRef.Reload(false);
    }

    /// <summary>
    /// Supplies the icon CSS classes used for the add and remove buttons in BuildRenderTree.
    /// </summary>
    [Inject]
    private IconsService Icon { get; set; }
}
