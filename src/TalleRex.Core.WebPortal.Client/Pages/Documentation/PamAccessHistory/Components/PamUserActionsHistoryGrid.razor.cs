/*
 * Renders a table of users' privileged-access history actions as a Blazor component built directly
 * in C# render-tree code. The table pulls each page of rows on demand through a callback that
 * converts its paging filter, calls the injected history controller and adapts the reply back. Six
 * sortable columns are added through AddColumn. Action and creation-date columns use row templates
 * that format their values, and the table titles come from the localizer.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components
{
    public class PamUserActionsHistoryGrid : ComponentBase
    {
        private ISimpleTable _table;

        [Inject]
        private IPrivilegedAccessHistoryController PrivilegedAccessHistoryController { get; set; }

        [Inject]
        private IStringLocalizer<PamUserActionsHistoryGrid> Loc { get; set; }

        /// <summary>
        /// Each read builds a new default filter, so nothing assigned to it carries over into a
        /// later data request.
        /// </summary>
        private PamActionsHistoryPagedFilter Filter => new();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SimpleTable<PamUserActionsHistoryRow>>(0);
            __builder.AddComponentParameter(1, "Title", (string)Loc["UserActionsHistory"]);
            __builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.DocumentationPAMRequestHistory_Index.Icon));
            // On each paging, sorting or search change the table supplies its own filter; ToDto
            // merges it with a fresh default Filter, the result goes to GetPamUserActionsHistory,
            // and ForSimpleTable wraps the reply as table data.
            __builder.AddComponentParameter(3, "PagedData", (Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<PamUserActionsHistoryRow>>>)((filter) =>
                TableDataHelper.ForSimpleTable(PrivilegedAccessHistoryController.GetPamUserActionsHistory(TableDataHelper.ToDto<PamActionsHistoryPagedFilter>(filter, Filter)))));
            __builder.AddAttribute(4, "Columns", (RenderFragment)((__builder2) =>
            {
                AddColumn(__builder2, 5, x => x.UserName);
                __builder2.AddMarkupContent(10, "\r\n        ");
                AddColumn(__builder2, 11, x => x.Email);
                __builder2.AddMarkupContent(16, "\r\n        ");
                AddColumn(__builder2, 17, x => x.PAMIdentity);
                __builder2.AddMarkupContent(22, "\r\n        ");
                AddColumn(__builder2, 23, x => x.ShadowGroupDisplayName);
                __builder2.AddMarkupContent(28, "\r\n        ");
                // The action column shows the text from FormatAction instead of the raw ActionId
                // value.
                AddColumn(__builder2, 29, x => x.ActionId,
                    context => __builder3 => __builder3.AddContent(34, FormatAction(context)));
                __builder2.AddMarkupContent(35, "\r\n        ");
                // The "G" format gives the short date plus long time in the current culture.
                AddColumn(__builder2, 36, x => x.CreatedDate,
                    context => __builder3 => __builder3.AddContent(41, context.CreatedDate.ToString("G")));
            }));
            // Holds the rendered table instance in _table once the component is created.
            __builder.AddComponentReferenceCapture(42, (__value) => _table = (SimpleTable<PamUserActionsHistoryRow>)__value);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Each column uses five sequence numbers, from sequence to sequence+4. For example 5 uses
        /// 5 to 9, so callers step by six and the separator markup takes the sixth slot (10) before
        /// the next column starts at 11.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<PamUserActionsHistoryRow, object>> valueSelector, RenderFragment<PamUserActionsHistoryRow> rowTemplate = null)
        {
            builder.OpenComponent<SimpleColumn<PamUserActionsHistoryRow>>(sequence);
            builder.AddComponentParameter(sequence + 1, "ChildContent", null);
            builder.AddComponentParameter(sequence + 2, "For", valueSelector);
            builder.AddComponentParameter(sequence + 3, "Sortable", true);
            // Only plain columns are marked searchable. Templated columns get the Template instead
            // and keep the column's default for Searchable.
            if (rowTemplate == null)
            {
                builder.AddComponentParameter(sequence + 4, "Searchable", true);
            }
            else
            {
                builder.AddComponentParameter(sequence + 4, "Template", rowTemplate);
            }
            builder.CloseComponent();
        }

        string FormatAction(PamUserActionsHistoryRow item)
        {
            // RemovePermissionsByUser is the only action given a label. Any other action renders
            // as an empty cell.
            if (item.ActionId == PamRequestHistoryAction.RemovePermissionsByUser)
            {
                return "Permissions Cancelled By User";
            }

            return string.Empty;
        }
    }
}
