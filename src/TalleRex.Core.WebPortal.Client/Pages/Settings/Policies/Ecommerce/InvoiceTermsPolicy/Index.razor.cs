/*
 * Shows the e-commerce invoice terms in a table inside a panel, with actions to add, edit, make
 * default and delete. The table gets its rows by calling the controller's GetEcInvoiceTerms
 * through a delegate. Add and edit both open one shared modal dialog, and a successful save there
 * reloads the table. Changing the default and deleting each follow the same order: ask for JS
 * confirmation, call the controller under a spinner, toast success, then reload. If the call
 * fails, a localized failure message is toasted instead. The table and modal references are
 * captured during rendering, and the handlers use them.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Ecommerce.InvoiceTermsPolicy;

using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using Controllers.Ecommerce;
using Dto.Common;
using Dto.Ecommerce;
using Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Services;
using Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

[Authorize, Authorize(Policy = "AccessToPolicies"), Layout(typeof(Shared.MainLayout)), Route("/settings/policies/ecommerce/invoice-terms")]
public class Index : ComponentBase
{
    [Inject]
    protected IEcommerceController EcommerceController { get; set; }
    [Inject]
    protected IJSRuntime JS { get; set; }
    [Inject]
    protected IconsService Icons { get; set; }

    private SimpleTable<InvoiceTermUi> _table;
    private EditModalDialog _editModal;

    /// <summary>
    /// Reached by clicking the default checkbox of a row. That checkbox is disabled on the current
    /// default, so only a non-default term gets here. Declining the confirmation returns before any
    /// server call is made.
    /// </summary>
    async Task ConfirmDefaultChanged(InvoiceTermUi term)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmChangeDefault")))
            return;

        try
        {
            // The spinner is disposed when the try block is left, whether it succeeds or throws,
            // so it is gone before the catch shows its toast.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await EcommerceController.SetEcDefaultInvoiceTerm(term.TermId);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_ChangeDefaultSuccess"));
            // The reload runs after the success toast, so the table's checkboxes move to show the
            // new default row.
            await _table.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_ChangeDefaultFailed"));
        }
    }

    /// <summary>
    /// Follows the same confirm, spinner, toast and reload order as ConfirmDefaultChanged. The
    /// delete button is disabled on the default row, so only non-default terms reach here from the
    /// table.
    /// </summary>
    async Task ConfirmDeleteTerm(InvoiceTermUi term)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmDeleteTerm")))
            return;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await EcommerceController.DeleteEcInvoiceTerm(term.TermId);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_DeleteSuccess"));
            await _table.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_DeleteFailed"));
        }
    }

    /// <summary>
    /// A null term comes from the Add button and a row term comes from the edit column. The null
    /// check covers clicks that arrive before the modal reference has been captured; such clicks do
    /// nothing.
    /// </summary>
    async Task OpenEditModal(InvoiceTermUi term)
    {
        if (_editModal is null)
            return;
        await _editModal.OpenDialog(term);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        // The panel title and icon come from the Control entry for this page, not from
        // localization.
        builder.AddComponentParameter(1, "Title", Control.UserAccountPolicySettings_InvoiceTerms.Title);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.UserAccountPolicySettings_InvoiceTerms.Icon));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildPanelContent);
        builder.CloseComponent();
    }

    private void BuildPanelContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<InvoiceTermUi>>(0);
        // The table gets a delegate rather than an array, so it fetches the terms itself whenever
        // it loads or reloads.
        builder.AddComponentParameter(1, "Data", new Func<Task<InvoiceTermUi[]>>(async () => await EcommerceController.GetEcInvoiceTerms()));
        // Rows are ordered by TermDays, ascending. For example, terms of 30, 10 and 60 days are
        // listed as 10, 30, 60. Every column has sorting turned off, so this is the only ordering.
        builder.AddComponentParameter(2, "DefaultOrderByAsc", (Expression<Func<InvoiceTermUi, object>>)(x => x.TermDays));
        builder.AddComponentParameter(3, "ShowInPanel", false);
        builder.AddComponentParameter(4, "ShowPageSize", false);
        builder.AddComponentParameter(5, "ShowColumnVisibility", false);
        builder.AddComponentParameter(6, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddComponentParameter(7, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<InvoiceTermUi>)value);
        builder.CloseComponent();

        builder.OpenComponent<EditModalDialog>(9);
        // The modal's save callback reloads through the captured _table reference, so the table
        // shows terms that were just added or edited.
        builder.AddComponentParameter(10, "OnSaveSuccess", EventCallback.Factory.Create(this, async () => await _table.Reload(true)));
        builder.AddComponentReferenceCapture(11, value => _editModal = (EditModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Class", "mr-1");
        builder.AddComponentParameter(2, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, async () => await OpenEditModal(null)));
        builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Add"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds five columns: name, days, default, edit and delete. Sorting and filtering are turned
    /// off on every one.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<InvoiceTermUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<InvoiceTermUi, object>>)(x => x.TermName));
        builder.AddComponentParameter(2, "Sortable", false);
        builder.AddComponentParameter(3, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceTermUi>>(4);
        builder.AddComponentParameter(5, "Field", (Expression<Func<InvoiceTermUi, object>>)(x => x.TermDays));
        builder.AddComponentParameter(6, "Sortable", false);
        builder.AddComponentParameter(7, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceTermUi>>(8);
        builder.AddComponentParameter(9, "Field", (Expression<Func<InvoiceTermUi, object>>)(x => x.IsDefault));
        builder.AddComponentParameter(10, "Sortable", false);
        builder.AddComponentParameter(11, "Filterable", false);
        // The checkbox shows IsDefault. The new bool value from OnChanged is ignored; the handler
        // gets the whole row instead.
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment<InvoiceTermUi>)(context => cell =>
        {
            cell.OpenComponent<CheckBox>(0);
            cell.AddComponentParameter(1, "Checked", context.IsDefault);
            cell.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<bool>(this, async () => await ConfirmDefaultChanged(context)));
            cell.AddComponentParameter(3, "Disabled", context.IsDefault);
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceTermUi>>(13);
        builder.AddComponentParameter(14, "Title", LocalizationHelper.Localize(this, "Title_Edit"));
        builder.AddComponentParameter(15, "Sortable", false);
        builder.AddComponentParameter(16, "Filterable", false);
        // The edit and delete icon columns are each 5 percent wide.
        builder.AddComponentParameter(17, "Width", (int?)5);
        builder.AddComponentParameter(18, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment<InvoiceTermUi>)(context => cell =>
        {
            cell.OpenComponent<Shared.FormControls.IconButton>(0);
            cell.AddComponentParameter(1, "Icon", (IconUi?)IconUi.Edit);
            cell.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, async () => await OpenEditModal(context)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceTermUi>>(20);
        builder.AddComponentParameter(21, "Title", LocalizationHelper.Localize(this, "Title_Delete"));
        builder.AddComponentParameter(22, "Sortable", false);
        builder.AddComponentParameter(23, "Filterable", false);
        builder.AddComponentParameter(24, "Width", (int?)5);
        builder.AddComponentParameter(25, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment<InvoiceTermUi>)(context => cell =>
        {
            cell.OpenComponent<Shared.FormControls.IconButton>(0);
            cell.AddComponentParameter(1, "Icon", (IconUi?)IconUi.Delete);
            cell.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, async () => await ConfirmDeleteTerm(context)));
            // Delete is disabled on the default row, so the current default term can't be removed
            // from this table.
            cell.AddComponentParameter(3, "Disabled", context.IsDefault);
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
