/*
 * Renders a settings page that lists organization service levels in a sortable table, built in C#
 * rather than markup. The table fetches its rows by calling the controller through a data
 * delegate. An actions bar holds a button linking to the add page. Each row gets an edit link
 * carrying the level's id in the query string, and a delete button that is disabled for the
 * default level or any level still assigned to organizations. Deleting asks for confirmation,
 * shows a spinner while the controller call runs, then reloads the table through the captured
 * component reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.OrganizationServiceLevelPolicy
{
    /// <summary>
    /// Both attributes apply, so the user must be authenticated and must also satisfy the
    /// "AccessToPolicies" policy.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/hosted-organization-service-levels-policy/index")]
    public class Index : ComponentBase
    {
        [Inject] private IconsService Icons { get; set; }
        [Inject] private IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree, so it stays null until the
        /// table has rendered once; Delete relies on it being set.
        /// </summary>
        private ISimpleTable _table;

        /// <summary>
        /// Sequence numbers are fixed constants so Blazor's diffing can match frames across
        /// renders. They must stay unique and unchanged between renders. The unused gaps such as
        /// 18, 24 and 35 do no harm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<OrganizationServiceLevelUi>>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
            // Passed as a function rather than as a fetched array, so the controller call happens
            // whenever the table invokes the delegate, not once when the page builds.
            builder.AddComponentParameter(2, "Data", new Func<Task<OrganizationServiceLevelUi[]>>(async () =>
                (await OrganizationServiceLevelsController.GetOrganizationServiceLevelsWithAssignedCount()).ToArray()));
            builder.AddAttribute(3, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(4);
                actions.AddComponentParameter(5, "Class", "mr-1");
                actions.AddComponentParameter(6, "IconClass", Icons.Class(IconUi.Plus, IconSize.Lg));
                // The add page URL is built with no route or query values.
                actions.AddComponentParameter(7, "NavigateUrl", UrlInfo.BuildUrl(Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyAdd, null, null, null, null));
                actions.AddComponentParameter(8, "Style", ButtonStyle.Primary);
                actions.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(10, LocalizationHelper.Localize<Index>(this, "Button_Add"))));
                actions.CloseComponent();
            }));
            builder.AddAttribute(11, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(12);
                // Only this column has Filterable set to true.
                columns.AddComponentParameter(13, "Field", (System.Linq.Expressions.Expression<Func<OrganizationServiceLevelUi, object>>)(x => x.Name));
                columns.AddComponentParameter(14, "Sortable", true);
                columns.AddComponentParameter(15, "Filterable", true);
                columns.AddComponentParameter(16, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                    cell.AddContent(17, context.Name)));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(19);
                columns.AddComponentParameter(20, "Field", (System.Linq.Expressions.Expression<Func<OrganizationServiceLevelUi, object>>)(x => x.Description));
                columns.AddComponentParameter(21, "Sortable", true);
                columns.AddComponentParameter(22, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                    cell.AddContent(23, context.Description)));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(25);
                columns.AddComponentParameter(26, "Field", (System.Linq.Expressions.Expression<Func<OrganizationServiceLevelUi, object>>)(x => x.IsDefault));
                columns.AddComponentParameter(27, "Sortable", true);
                columns.AddComponentParameter(28, "Filterable", false);
                // Fixed widths here total 8 + 12 + 5 + 5 = 30 percent, which leaves the rest for
                // the Name and Description columns, since neither sets a width.
                columns.AddComponentParameter(29, "Width", (int?)8);
                columns.AddComponentParameter(30, "WidthUnit", SizeUnit.Percent);
                columns.AddComponentParameter(31, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                {
                    // Disabled, so the default flag is display-only and cannot be changed from
                    // this list.
                    cell.OpenComponent<CheckBox>(32);
                    cell.AddComponentParameter(33, "Disabled", true);
                    cell.AddComponentParameter(34, "Checked", context.IsDefault);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(36);
                columns.AddComponentParameter(37, "Field", (System.Linq.Expressions.Expression<Func<OrganizationServiceLevelUi, object>>)(x => x.AssignedOrganizationsCount));
                columns.AddComponentParameter(38, "Sortable", true);
                columns.AddComponentParameter(39, "Filterable", false);
                columns.AddComponentParameter(40, "Width", (int?)12);
                columns.AddComponentParameter(41, "WidthUnit", SizeUnit.Percent);
                columns.AddComponentParameter(42, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                    cell.AddContent(43, context.AssignedOrganizationsCount.GetValueOrDefault())));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(45);
                columns.AddComponentParameter(46, "Title", LocalizationHelper.Localize<Index>(this, "Title_Edit"));
                columns.AddComponentParameter(47, "Sortable", false);
                columns.AddComponentParameter(48, "Filterable", false);
                columns.AddComponentParameter(49, "Width", (int?)5);
                columns.AddComponentParameter(50, "WidthUnit", SizeUnit.Percent);
                columns.AddComponentParameter(51, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(52);
                    cell.AddComponentParameter(53, "IconClass", "fas fa-pencil");
                    cell.AddComponentParameter(54, "Url", BuildEditUrl(context.Id));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<OrganizationServiceLevelUi>>(56);
                columns.AddComponentParameter(57, "Title", LocalizationHelper.Localize<Index>(this, "Title_Delete"));
                columns.AddComponentParameter(58, "Sortable", false);
                columns.AddComponentParameter(59, "Filterable", false);
                columns.AddComponentParameter(60, "Width", (int?)5);
                columns.AddComponentParameter(61, "WidthUnit", SizeUnit.Percent);
                columns.AddComponentParameter(62, "ChildContent", (RenderFragment<OrganizationServiceLevelUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(63);
                    cell.AddComponentParameter(64, "Class", "mr-2");
                    cell.AddComponentParameter(65, "IconClass", "far fa-trash-alt fa-lg");
                    // The button is disabled exactly when CanDelete rejects the row, and the title
                    // set next explains why to the user.
                    cell.AddComponentParameter(66, "Disabled", !CanDelete(context));
                    cell.AddComponentParameter(67, "Title", GetDeleteTitle(context));
                    // The lambda captures this row's Id and Name, so each button deletes its own
                    // row. Using this component as the receiver lets it re-render after the
                    // handler finishes.
                    cell.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, () => Delete(context.Id, context.Name)));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // The concrete component is stored through the ISimpleTable interface, since only
            // Reload is needed afterwards.
            builder.AddComponentReferenceCapture(69, value => _table = (SimpleTable<OrganizationServiceLevelUi>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The id is formatted with the invariant culture so the query value does not depend on the
        /// user's locale. For example, id 42 always becomes "42".
        /// </summary>
        private static string BuildEditUrl(int id) => UrlInfo.BuildUrl(Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyEdit, null, null, null, new QueryParams
        {
            { QueryParam.Id, id.ToString(System.Globalization.CultureInfo.InvariantCulture) }
        });

        /// <summary>
        /// A missing count counts as zero. A non-default level with a null or 0 count is deletable;
        /// a count of 3, or any default level, is not.
        /// </summary>
        private static bool CanDelete(OrganizationServiceLevelUi level) =>
            !level.IsDefault && (level.AssignedOrganizationsCount ?? 0) == 0;

        /// <summary>
        /// The default check comes first, so a default level that also has assignments shows the
        /// default message. Otherwise a count of 1 uses the singular text, a count of 5 formats the
        /// plural text with 5, and 0 or null gives the plain "Delete" title.
        /// </summary>
        private string GetDeleteTitle(OrganizationServiceLevelUi level)
        {
            if (level.IsDefault)
            {
                return LocalizationHelper.Localize<Index>(this, "CannotDelete_Default");
            }

            var count = level.AssignedOrganizationsCount ?? 0;
            return count > 0
                ? count == 1
                    ? LocalizationHelper.Localize<Index>(this, "CannotDelete_Assigned_One")
                    : LocalizationHelper.LocalizeFormat<Index>(this, "CannotDelete_Assigned", count)
                : LocalizationHelper.Localize<Index>(this, "Delete");
        }

        /// <summary>
        /// A null name is shown as "-" in the confirmation text. If the user cancels, nothing is
        /// sent.
        /// </summary>
        private async Task Delete(int id, string? name)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", name ?? "-")))
            {
                try
                {
                    // The await using disposes the spinner when the try block exits, including on
                    // an exception. This happens before the catch runs, so the spinner is gone
                    // before any error toast.
                    await using var spinner = await JsHelper.ShowSpinner(Js);
                    await OrganizationServiceLevelsController.DeleteOrganizationServiceLevel(id);
                    await JsHelper.ToastSuccess(Js);
                    // Reached only after a successful delete. If the controller throws, the
                    // success toast and the reload are both skipped.
                    await _table.Reload();
                }
                catch (Exception ex)
                {
                    // Catches any failure in the block, including one from the toast or the
                    // reload, and reports it as an error toast instead of letting it escape the
                    // click handler.
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }
    }
}
