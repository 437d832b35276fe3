/*
 * Shows a paged, sortable table of Intune ESP profiles with a create button and per-row actions,
 * built directly with RenderTreeBuilder. The table loads each page through GetEspTemplates, which
 * sends the filter to the injected controller and falls back to an empty page after an error
 * toast. Row buttons call SetDefault, ResetToDefault or DeleteItem. Each one calls the controller
 * and then refreshes the rows through the table reference captured into _table during rendering.
 * Rows whose IsDefault is true get no set-default or delete button, while copy and reset appear on
 * every row.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.IntuneEspTemplates;

[Route("/settings/intune-esp-templates/index")]
[Layout(typeof(MainLayout))]
[Authorize]
public class Index : ComponentBase {

    [Inject]
    private IIntuneController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    /// <summary>
    /// Assigned by the reference capture at the end of BuildRenderTree, so it stays null until the
    /// table has been rendered once.
    /// </summary>
    private SimpleTable<IntuneEspProfileUi> _table;

    /// <summary>
    /// Passed to the table as its PagedData loader. The filter is converted to the controller's DTO
    /// and the reply is mapped with ForSimpleTable. Any exception is shown as an error toast and an
    /// empty page is returned, so the table shows no rows instead of propagating the failure.
    /// </summary>
    private async Task<SimpleTablePagedData<IntuneEspProfileUi>> GetEspTemplates(SimpleTablePagedFilter filter) {
        try {
            return await Controller.GetEspProfiles(filter.ToDto()).ForSimpleTable();
        } catch (Exception exception) {
            await Js.ToastError(exception);
        }

        return new SimpleTablePagedData<IntuneEspProfileUi>();
    }

    private async Task SetDefault(int id) {
        try {
            // The spinner is disposed when control leaves the try block, on success or on a throw,
            // so it is already hidden when the catch shows the error toast.
            await using var spinner = await Js.ShowSpinner();

            await Controller.SetDefaultEspProfile(id);
            await Js.ToastSuccess();

            // The rows are reloaded only after the controller call succeeds, so the Type column
            // and the row buttons reflect the new default. After a failure the table keeps its
            // current rows.
            await _table.Reload(true);
        } catch (Exception exception) {
            await Js.ToastError(exception);
        }
    }

    private async Task ResetToDefault(int id) {
        // If the user cancels the confirmation, the method returns before the spinner or any
        // controller call.
        if (!await Js.Confirm(this.Localize("Confirm.ResetToDefault"))) {
            return;
        }

        try {
            await using var spinner = await Js.ShowSpinner();

            await Controller.ResetEspProfileToDefault(id);
            await Js.ToastSuccess();

            await _table.Reload(true);
        } catch (Exception exception) {
            await Js.ToastError(exception);
        }
    }

    /// <summary>
    /// Unlike the other two actions, this one shows no spinner and no success toast. It reloads
    /// only when the table reference has already been captured.
    /// </summary>
    private async Task DeleteItem(int templateId) {
        if (!await Js.Confirm(this.Localize("Confirm.Delete"))) {
            return;
        }

        try {
            await Controller.DeleteEspProfile(templateId);

            if (_table != null) {
                await _table.Reload(true);
            }
        } catch (Exception exception) {
            await Js.ToastError(exception);
        }
    }

    /// <summary>
    /// The integer sequence numbers identify each frame's position in this code so that Blazor's
    /// diff can match frames between renders. They must stay constant per call site and not be
    /// computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<SimpleTable<IntuneEspProfileUi>>(0);
        builder.AddComponentParameter(1, "Title", Control.IntuneEspTemplates.Title);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.IntuneEspTemplates.Icon));
        // The lambda wraps GetEspTemplates so that the table calls it with its current filter
        // whenever it needs a page.
        builder.AddComponentParameter(3, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<IntuneEspProfileUi>>>(r => GetEspTemplates(r)));
        // The table is first sorted by DisplayName until the user picks another sortable column.
        builder.AddComponentParameter(4, "DefaultOrderBy", "DisplayName");

        builder.AddAttribute(5, "ActionsBar", new RenderFragment(actionsBar => {
            actionsBar.OpenComponent<Button>(6);
            actionsBar.AddComponentParameter(7, "Style", ButtonStyle.Primary);
            actionsBar.AddComponentParameter(8, "Class", "mr-1");
            // The cast is needed because the Access parameter is typed as nullable AuthAccessType.
            actionsBar.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Write);
            actionsBar.AddComponentParameter(10, "IconClass", "far fa-plus");
            // With no query parameters, the edit page is opened for a new profile. Row links add
            // Id or CopyFromId.
            actionsBar.AddComponentParameter(11, "NavigateUrl", UrlInfo.BuildUrl(Control.IntuneEspTemplatesEdit));
            actionsBar.AddAttribute(12, "ChildContent", new RenderFragment(content => {
                content.AddContent(13, this.Localize("Button.Create"));
            }));
            actionsBar.CloseComponent();
        }));

        builder.AddAttribute(14, "Columns", new RenderFragment(columns => {
            columns.OpenComponent<SimpleColumn<IntuneEspProfileUi>>(15);
            columns.AddComponentParameter(16, "For", (Expression<Func<IntuneEspProfileUi, object>>)(x => x.DisplayName));
            columns.AddComponentParameter(17, "Sortable", true);
            columns.AddComponentParameter(18, "Searchable", true);
            // RenderFragment<T> is invoked once per row, with that row's profile as context.
            columns.AddAttribute(19, "ChildContent", new RenderFragment<IntuneEspProfileUi>(context => cell => {
                cell.OpenComponent<LinkButton>(20);
                // The display name links to the edit page, passing the row's Id as a query
                // parameter. For example, Id 7 is passed as the string "7".
                cell.AddComponentParameter(21, "Url", UrlInfo.BuildUrl(Control.IntuneEspTemplatesEdit, queryParams: new QueryParams { { QueryParam.Id, context.Id.ToString() } }));
                cell.AddComponentParameter(22, "Access", (AuthAccessType?)AuthAccessType.Read);
                cell.AddAttribute(23, "ChildContent", new RenderFragment(content => {
                    content.AddContent(24, context.DisplayName);
                }));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            // Whitespace markup keeps the same layout as the equivalent Razor source between the
            // column components.
            columns.AddMarkupContent(25, "\r\n        ");

            columns.OpenComponent<SimpleColumn<IntuneEspProfileUi>>(26);
            // Sorting uses the boolean IsDefault, while the cell shows the localized text Default
            // or Custom.
            columns.AddComponentParameter(27, "For", (Expression<Func<IntuneEspProfileUi, object>>)(x => x.IsDefault));
            columns.AddComponentParameter(28, "Title", this.Localize("Column.Type"));
            columns.AddComponentParameter(29, "Sortable", true);
            columns.AddAttribute(30, "ChildContent", new RenderFragment<IntuneEspProfileUi>(context => cell => {
                cell.AddContent(31, context.IsDefault ? this.Localize("Type.Default") : this.Localize("Type.Custom"));
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(32, "\r\n        ");

            columns.OpenComponent<SimpleColumn<IntuneEspProfileUi>>(33);
            columns.AddComponentParameter(34, "For", (Expression<Func<IntuneEspProfileUi, object>>)(x => x.CreatedBy));
            columns.AddComponentParameter(35, "Title", this.Localize("Column.CreatedBy"));
            columns.AddComponentParameter(36, "Sortable", true);
            columns.AddAttribute(37, "ChildContent", new RenderFragment<IntuneEspProfileUi>(context => cell => {
                cell.AddContent(38, context.CreatedBy);
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(39, "\r\n        ");

            columns.OpenComponent<SimpleColumn<IntuneEspProfileUi>>(40);
            columns.AddComponentParameter(41, "For", (Expression<Func<IntuneEspProfileUi, object>>)(x => x.ModifiedDate));
            columns.AddComponentParameter(42, "Title", this.Localize("Column.LastModified"));
            columns.AddComponentParameter(43, "Sortable", true);
            columns.AddAttribute(44, "ChildContent", new RenderFragment<IntuneEspProfileUi>(context => cell => {
                // A profile that has never been modified has a null ModifiedDate, so its
                // CreatedDate is shown instead. The "g" format gives the short date plus the short
                // time in the current culture.
                cell.AddContent(45, (context.ModifiedDate ?? context.CreatedDate).ToString("g"));
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(46, "\r\n        ");

            columns.OpenComponent<SimpleColumn<IntuneEspProfileUi>>(47);
            columns.AddComponentParameter(48, "Title", this.Localize("Column.Actions"));
            columns.AddAttribute(49, "ChildContent", new RenderFragment<IntuneEspProfileUi>(context => cell => {
                // A profile that is already the default gets no set-default button.
                if (!context.IsDefault) {
                    cell.OpenComponent<Button>(50);
                    cell.AddComponentParameter(51, "Class", "mr-2");
                    // Creating the callback with this as the receiver makes the component
                    // re-render after the handler finishes. The lambda captures this row's Id.
                    cell.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, () => SetDefault(context.Id)));
                    cell.AddAttribute(53, "ChildContent", new RenderFragment(content => {
                        content.AddContent(54, this.Localize("SetDefault"));
                    }));
                    cell.CloseComponent();
                }

                cell.OpenComponent<LinkButton>(55);
                cell.AddComponentParameter(56, "IconClass", "far fa-copy fa-lg");
                cell.AddComponentParameter(57, "Title", this.Localize("Copy"));
                cell.AddComponentParameter(58, "Access", (AuthAccessType?)AuthAccessType.Write);
                // The copy link passes CopyFromId instead of Id, so the edit page starts from this
                // profile's values rather than editing it.
                cell.AddComponentParameter(59, "Url", UrlInfo.BuildUrl(Control.IntuneEspTemplatesEdit, queryParams: new QueryParams { { QueryParam.CopyFromId, context.Id.ToString() } }));
                cell.CloseComponent();
                cell.AddMarkupContent(60, "\r\n            ");

                cell.OpenComponent<LinkButton>(61);
                cell.AddComponentParameter(62, "IconClass", "fas fa-undo fa-lg");
                cell.AddComponentParameter(63, "Title", this.Localize("ResetToDefault"));
                cell.AddComponentParameter(64, "Access", (AuthAccessType?)AuthAccessType.Read);
                // Reset is shown on every row, including the default one, and asks for
                // confirmation before it calls the controller.
                cell.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, () => ResetToDefault(context.Id)));
                cell.CloseComponent();

                // Delete is offered only for rows that are not the default, and it requires Delete
                // access.
                if (!context.IsDefault) {
                    cell.OpenComponent<LinkButton>(66);
                    cell.AddComponentParameter(67, "IconClass", "far fa-trash-alt fa-lg");
                    cell.AddComponentParameter(68, "Title", this.Localize("Delete"));
                    cell.AddComponentParameter(69, "Access", (AuthAccessType?)AuthAccessType.Delete);
                    cell.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create(this, () => DeleteItem(context.Id)));
                    cell.CloseComponent();
                }
            }));
            columns.CloseComponent();
        }));

        // The reference capture comes after all of the table's parameters and before
        // CloseComponent, as Blazor requires. It runs once the component instance exists, which
        // fills _table for the action methods.
        builder.AddComponentReferenceCapture(71, value => _table = (SimpleTable<IntuneEspProfileUi>)value);
        builder.CloseComponent();
    }

}
