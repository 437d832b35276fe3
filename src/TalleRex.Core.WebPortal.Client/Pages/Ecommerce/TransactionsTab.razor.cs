/*
 * Renders one user's paged transaction list as a Blazor component whose markup is built by hand in
 * BuildRenderTree rather than in a template. On initialization it takes the parent's filter object
 * (or a fresh one), writes the selected user id onto it and reads whether the current user may see
 * the comment column. On every load, the table's PagedData callback merges the table's paging and
 * sorting state with that shared _filter. The cascaded ViewMode picks the layout: in Vw mode the
 * invoice cell carries the type badge, transaction id, check number and date, and the separate
 * date, transaction-id and type columns are left out. The actions-bar dropdown writes the invoice
 * status into _filter and reloads the captured table, and attachment icons download files through
 * the controller and JS interop.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Base.Access;
using Task = System.Threading.Tasks.Task;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce;

public class TransactionsTab : ComponentBase
{
    [Parameter] public int SelectedUserId { get; set; }
    [Parameter] public TransactionsFilter Filter { get; set; }
    [Parameter] public Func<string, string> GetTransactionDetailsUrlFunc { get; set; }
    [CascadingParameter] public ViewMode ViewMode { get; set; }
    [Inject] protected IEcommerceController EcommerceController { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }
    [Inject] protected CommonJS CommonJs { get; set; }
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// Assigned by the reference capture when the table component is created, so it stays null
    /// until the first render has run.
    /// </summary>
    private SimpleTable<TransactionRow> _table;
    /// <summary>
    /// When the parent passes Filter, this is the same object, so the UserId and
    /// InvoiceStatusFilter written here are also seen by the parent's instance.
    /// </summary>
    private TransactionsFilter _filter = new();
    /// <summary>
    /// Starts false, so the comment column stays hidden on the first render, which Blazor runs
    /// while OnInitializedAsync is still awaiting the current user; it can appear only on the
    /// render after initialization completes.
    /// </summary>
    private bool _isCommentAllowed = false;
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Read only at initialization; OnParametersSet is not overridden, so a Filter passed later
        // is not adopted.
        if (Filter != null)
        {
            _filter = Filter;
        }

        // Overwrites any UserId already on a parent-supplied filter, so the table always queries
        // the selected user.
        _filter.UserId = SelectedUserId;
        var authUser = await AuthStateProvider.GetCurrentUser();
        // Any permission value that includes the Read flag enables the comment column, for example
        // Read combined with other flags; a value without Read leaves it hidden.
        _isCommentAllowed = AuthHelper.GetPermission(authUser, PeerPerm.EcommerceRowCommentPayment)
            .HasFlag(RoleAccessTypeUi.Read);
    }

    private string GetTransactionDetailsUrl(string transactionId)
    {
        // Ids starting with CW, in any letter case (for example "cw123"), get an inert link so
        // clicking does not navigate; a null id skips this check and falls through to the later
        // branches.
        if (transactionId != null && transactionId.StartsWith("CW", StringComparison.InvariantCultureIgnoreCase))
        {
            return "javascript:void(0)";
        }

        // A URL builder supplied by the parent takes precedence over the default details route.
        if (GetTransactionDetailsUrlFunc != null)
        {
            return GetTransactionDetailsUrlFunc(transactionId);
        }

        // The default route carries the record id plus a return URL to this user's transactions
        // page; that URL is escaped so its own query string stays intact inside the outer
        // parameter.
        return UrlInfo.BuildUrl(
            Control.Ecommerce_TransactionDetails, SelectedUserId,
            queryParams: new QueryParams
            {
                { QueryParam.Ecommerce_All_RecordId, transactionId },
                { QueryParam.Ecommerce_TransactionDetails_ReturnUrl,
                    Uri.EscapeDataString(UrlInfo.BuildUrl(Control.Ecommerce_Transactions, SelectedUserId)) }
            });
    }

    private async Task Download(int fileId)
    {
        try
        {
            // The spinner handle is disposed when the block exits, including on an exception, so
            // the spinner is hidden before the catch shows the error.
            await using (await JsHelper.ShowSpinner(Js))
            {
                var file = await EcommerceController.GetFile(fileId);
                // The file arrives as base64 text and is decoded to bytes before saving; malformed
                // base64 throws and lands in the catch below.
                await CommonJs.SaveAs(file.Name, Convert.FromBase64String(file.Base64));
            }
        }
        catch (Exception exception)
        {
            // Any failure from fetching, decoding or saving is shown as a toast instead of
            // propagating to the renderer.
            await ErrorHelper.ToastError(Js, exception);
        }
    }

    private async Task InvoiceStatusFilterChanged(InvoiceStatusFilterUi? statusFilter)
    {
        // A cleared dropdown (null) is stored as the enum's default value.
        _filter.InvoiceStatusFilter = statusFilter.GetValueOrDefault();
        // The table is null until the reference capture in BuildRenderTree has run; the reload is
        // skipped then.
        if (_table != null) await _table.Reload(true);
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the render diff can match frames between renders;
    /// keep each one constant when editing, and keep them unique within each builder method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<TransactionRow>>(0);
        // Called by the table on each load; because ToDto reads _filter at call time, the current
        // user id and status filter are applied on every request.
        builder.AddComponentParameter(1, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<TransactionRow>>>(filter =>
                TableDataHelper.ForSimpleTable<TransactionRow>(
                    EcommerceController.GetTransactionsDataSource(TableDataHelper.ToDto<TransactionsFilter>(filter, _filter)))));
        // Rows default to newest first by creation time.
        builder.AddComponentParameter(2, "DefaultOrderByDesc", (Expression<Func<TransactionRow, object>>)(x => x.CreatedAt));
        builder.AddComponentParameter(3, "ShowInPanel", false);
        builder.AddAttribute(4, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(160, "ActionsBar", (RenderFragment)BuildActionsBar);
        // Stores the component instance so InvoiceStatusFilterChanged can force a reload.
        builder.AddComponentReferenceCapture(167, value => _table = (SimpleTable<TransactionRow>)value);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<TransactionRow>>(5);
        builder.AddComponentParameter(6, "Field", (Expression<Func<TransactionRow, object>>)(x => x.InvoiceId));
        builder.AddComponentParameter(7, "Width", (int?)350);
        builder.AddAttribute(8, "ChildContent",
            (RenderFragment<TransactionRow>)(context => cellBuilder => BuildInvoiceCell(cellBuilder, context)));
        builder.CloseComponent();

        // Vw mode leaves out the date column because BuildInvoiceCell shows the date there
        // instead.
        if (!ViewModeHelper.GetIsVw(ViewMode))
        {
            builder.OpenComponent<SimpleColumn<TransactionRow>>(95);
            builder.AddComponentParameter(96, "Field", (Expression<Func<TransactionRow, object>>)(x => x.CreatedAt));
            builder.AddAttribute(97, "ChildContent",
                (RenderFragment<TransactionRow>)(context => cellBuilder =>
                    cellBuilder.AddContent(98, context?.CreatedAt.ToString("G"))));
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleColumn<TransactionRow>>(99);
        builder.AddComponentParameter(100, "Field", (Expression<Func<TransactionRow, object>>)(x => x.RelatedEntityName));
        builder.AddComponentParameter(101, "Class", "col-sm-2");
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TransactionRow>>(103);
        builder.AddComponentParameter(104, "Field", (Expression<Func<TransactionRow, object>>)(x => x.ProductName));
        builder.AddComponentParameter(105, "Class", "col-sm-2");
        builder.CloseComponent();

        // In Vw mode the transaction id and type also move into the invoice cell, so these two
        // columns are skipped.
        if (!ViewModeHelper.GetIsVw(ViewMode))
        {
            builder.OpenComponent<SimpleColumn<TransactionRow>>(106);
            builder.AddComponentParameter(107, "Field", (Expression<Func<TransactionRow, object>>)(x => x.TransactionId));
            builder.AddAttribute(108, "ChildContent",
                (RenderFragment<TransactionRow>)(context => cellBuilder => BuildTransactionIdCell(cellBuilder, context)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<TransactionRow>>(130);
            builder.AddComponentParameter(131, "Field", (Expression<Func<TransactionRow, object>>)(x => x.TransactionType));
            builder.AddAttribute(132, "ChildContent",
                (RenderFragment<TransactionRow>)(context => cellBuilder =>
                {
                    // Type and state are stacked on two lines in one cell, each localized and
                    // blank when there is no row.
                    cellBuilder.AddContent(133, context == null ? null : LocalizationHelper.Localize(context.TransactionType));
                    cellBuilder.AddMarkupContent(134, "<br>");
                    cellBuilder.AddContent(135, context == null ? null : LocalizationHelper.Localize(context.TransactionState));
                }));
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleColumn<TransactionRow>>(136);
        builder.AddComponentParameter(137, "Field", (Expression<Func<TransactionRow, object>>)(x => x.PaymentProfileName));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TransactionRow>>(139);
        builder.AddComponentParameter(140, "Field", (Expression<Func<TransactionRow, object>>)(x => x.Comment));
        // Bound to the permission read at initialization; the column is shown only when the
        // current user's permission includes Read.
        builder.AddComponentParameter(141, "Visible", _isCommentAllowed);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TransactionRow>>(143);
        builder.AddComponentParameter(144, "Field", (Expression<Func<TransactionRow, object>>)(x => x.Attachments));
        builder.AddAttribute(145, "ChildContent",
            (RenderFragment<TransactionRow>)(context => cellBuilder => BuildAttachmentsCell(cellBuilder, context)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TransactionRow>>(151);
        builder.AddComponentParameter(152, "Field", (Expression<Func<TransactionRow, object>>)(x => x.Amount));
        builder.AddAttribute(153, "ChildContent",
            (RenderFragment<TransactionRow>)(context => cellBuilder =>
                cellBuilder.AddContent(154, context == null ? null : MoneyExtensions.ToUsdString(context.Amount))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<TransactionRow>>(156);
        builder.AddComponentParameter(157, "Field", (Expression<Func<TransactionRow, object>>)(x => x.Balance));
        builder.AddAttribute(158, "ChildContent",
            (RenderFragment<TransactionRow>)(context => cellBuilder =>
                cellBuilder.AddContent(159, context == null ? null : MoneyExtensions.ToUsdString(context.Balance))));
        builder.CloseComponent();
    }

    private void BuildInvoiceCell(RenderTreeBuilder builder, TransactionRow context)
    {
        // The Vw layout is built entirely inside this branch and ends with an early return; the
        // plain layout follows below.
        if (ViewModeHelper.GetIsVw(ViewMode))
        {
            // The bordered classes are added only when ViewMode.IsVw is true; otherwise just the
            // base icon classes are used.
            var pdfIconClass = "fas brilalin-pdf " + (ViewMode?.IsVw ?? false ? "icon-bordered pdf-icon" : string.Empty);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex align-items-center");
            builder.OpenElement(12, "div");

            builder.OpenComponent<LinkButton>(14);
            // A null row or a zero or negative invoice id makes the comparison false, hiding the
            // invoice icon.
            builder.AddComponentParameter(15, "Visible", context?.InvoiceId > 0);
            builder.AddComponentParameter(16, "Target", "_blank");
            builder.AddComponentParameter(17, "Url", EcommerceHelper.GetInvoiceUrl(context.InvoiceId, SelectedUserId));
            builder.AddComponentParameter(18, "Title", LocalizationHelper.Localize(this, "Invoice", null));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(20, "i");
                iconBuilder.AddAttribute(21, "class", pdfIconClass);
                iconBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<LinkButton>(24);
            // The receipt icon appears only for payment transactions, as decided by
            // EcommerceHelper.
            builder.AddComponentParameter(25, "Visible", EcommerceHelper.IsPaymentTransaction(context.TransactionType));
            builder.AddComponentParameter(26, "Target", "_blank");
            builder.AddComponentParameter(27, "Url", EcommerceHelper.GetPaymentReceiptUrl(context.Id, SelectedUserId));
            builder.AddComponentParameter(28, "Title", LocalizationHelper.Localize(this, "PaymentReceipt", null));
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(30, "i");
                iconBuilder.AddAttribute(31, "class", pdfIconClass);
                iconBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex flex-column");

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "d-flex align-items-center");
            // The invoice number span is rendered only for a positive id, while the type badge is
            // always rendered.
            if (context.InvoiceId > 0)
            {
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "invoice-id");
                builder.AddContent(43, "# ");
                builder.AddContent(44, context.InvoiceId);
                builder.CloseElement();
            }
            builder.OpenElement(45, "span");
            builder.AddAttribute(46, "class", "badge badge-green rounded-pill");
            builder.AddContent(48, LocalizationHelper.Localize(context.TransactionType));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "transaction-id");

            builder.OpenComponent<LinkButton>(53);
            // The details link is shown only for payment transactions, and its label is empty when
            // the row has no transaction id.
            builder.AddComponentParameter(54, "Url", GetTransactionDetailsUrl(context.TransactionId));
            builder.AddComponentParameter(55, "Visible", EcommerceHelper.IsPaymentTransaction(context.TransactionType));
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(idBuilder =>
                idBuilder.AddContent(57, !string.IsNullOrEmpty(context.TransactionId)
                    ? LocalizationHelper.Localize(this, "ID", null) + ": " + context.TransactionId
                    : string.Empty)));
            builder.CloseComponent();

            // Non-payment rows whose id starts with CW get an external invoice link; the exact id
            // "CW..." instead shows the id as plain text under a tooltip saying the invoice
            // failed.
            if (!EcommerceHelper.IsPaymentTransaction(context.TransactionType)
                && (context.TransactionId?.StartsWith("CW") ?? false))
            {
                if (context.TransactionId == "CW...")
                {
                    builder.OpenComponent<Tooltip>(58);
                    builder.AddComponentParameter(59, "Title", LocalizationHelper.Localize(this, "ConnectWiseInvoiceFailed", null));
                    builder.AddAttribute(60, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenElement(61, "span");
                        tooltipBuilder.AddContent(63, context.TransactionId);
                        tooltipBuilder.CloseElement();
                    }));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<Tooltip>(64);
                    builder.AddComponentParameter(65, "Title", LocalizationHelper.Localize(this, "ViewConnectWiseInvoice", null));
                    builder.AddAttribute(66, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<LinkButton>(67);
                        tooltipBuilder.AddComponentParameter(68, "Url", EcommerceHelper.GetConnectWiseInvoiceUrl(context.TransactionId));
                        tooltipBuilder.AddComponentParameter(69, "Target", "_blank");
                        tooltipBuilder.AddComponentParameter(70, "Class", "mr-1");
                        tooltipBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(linkBuilder =>
                            linkBuilder.AddContent(72, context.TransactionId)));
                        tooltipBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }

            builder.OpenElement(73, "span");
            builder.AddAttribute(74, "class", "ml-1");
            // When a check number exists it precedes the date, giving text such as "1042 | "
            // followed by the date in "G" format.
            builder.AddContent(76, context.CheckNumber != null
                ? $"{context.CheckNumber} | {context.CreatedAt:G}"
                : $"{context.CreatedAt:G}");
            builder.CloseElement();

            // These three closes end the transaction-id div, the flex-column div and the outer
            // flex div, in that order; they must stay balanced with the opens above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // The plain layout shows the invoice number as text, with an empty string for a null row
        // or a non-positive id, followed by two icon buttons.
        builder.AddContent(77, context?.InvoiceId > 0 ? context.InvoiceId.ToString() : string.Empty);

        builder.OpenComponent<LinkButton>(78);
        builder.AddComponentParameter(79, "Class", "ml-2");
        builder.AddComponentParameter(80, "Visible", context?.InvoiceId > 0);
        builder.AddComponentParameter(81, "Target", "_blank");
        builder.AddComponentParameter(82, "Url", EcommerceHelper.GetInvoiceUrl(context.InvoiceId, SelectedUserId));
        builder.AddComponentParameter(83, "Title", LocalizationHelper.Localize(this, "Invoice", null));
        builder.AddAttribute(84, "ChildContent", (RenderFragment)(iconBuilder =>
            iconBuilder.AddMarkupContent(85, "<i class=\"fas fa-file-pdf\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<LinkButton>(87);
        builder.AddComponentParameter(88, "Class", "ml-2");
        // Same payment-only rule as in Vw mode, with the row null-guarded before the type is read.
        builder.AddComponentParameter(89, "Visible", EcommerceHelper.IsPaymentTransaction(context?.TransactionType));
        builder.AddComponentParameter(90, "Target", "_blank");
        builder.AddComponentParameter(91, "Url", EcommerceHelper.GetPaymentReceiptUrl(context.Id, SelectedUserId));
        builder.AddComponentParameter(92, "Title", LocalizationHelper.Localize(this, "PaymentReceipt", null));
        builder.AddAttribute(93, "ChildContent", (RenderFragment)(iconBuilder =>
            iconBuilder.AddMarkupContent(94, "<i class=\"fas fa-file-pdf\"></i>")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used only outside Vw mode; follows the same link and CW rules as the Vw invoice cell but
    /// null-guards the row throughout.
    /// </summary>
    private void BuildTransactionIdCell(RenderTreeBuilder builder, TransactionRow context)
    {
        builder.OpenComponent<LinkButton>(109);
        builder.AddComponentParameter(110, "Url", GetTransactionDetailsUrl(context?.TransactionId));
        builder.AddComponentParameter(111, "Visible", EcommerceHelper.IsPaymentTransaction(context?.TransactionType));
        builder.AddAttribute(112, "ChildContent", (RenderFragment)(idBuilder =>
            idBuilder.AddContent(113, context?.TransactionId)));
        builder.CloseComponent();

        if (!EcommerceHelper.IsPaymentTransaction(context?.TransactionType)
            && (context?.TransactionId?.StartsWith("CW")).GetValueOrDefault())
        {
            if (context?.TransactionId == "CW...")
            {
                builder.OpenComponent<Tooltip>(114);
                builder.AddComponentParameter(115, "Title", LocalizationHelper.Localize(this, "ConnectWiseInvoiceFailed", null));
                builder.AddAttribute(116, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenElement(117, "span");
                    tooltipBuilder.AddContent(119, context.TransactionId);
                    tooltipBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Tooltip>(120);
                builder.AddComponentParameter(121, "Title", LocalizationHelper.Localize(this, "ViewConnectWiseInvoice", null));
                builder.AddAttribute(122, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<LinkButton>(123);
                    tooltipBuilder.AddComponentParameter(124, "Url", EcommerceHelper.GetConnectWiseInvoiceUrl(context?.TransactionId));
                    tooltipBuilder.AddComponentParameter(125, "Target", "_blank");
                    tooltipBuilder.AddComponentParameter(126, "Class", "mr-1");
                    tooltipBuilder.AddAttribute(127, "ChildContent", (RenderFragment)(linkBuilder =>
                        linkBuilder.AddContent(128, context?.TransactionId)));
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        // The check number follows the id links as raw text; null renders nothing.
        builder.AddContent(129, context?.CheckNumber);
    }

    private void BuildAttachmentsCell(RenderTreeBuilder builder, TransactionRow context)
    {
        // A null row or a null attachment list renders an empty cell; otherwise one paperclip
        // button appears per attachment id.
        if (context?.Attachments == null)
        {
            return;
        }

        foreach (var id in context.Attachments)
        {
            builder.OpenComponent<LinkButton>(146);
            // Each loop iteration captures its own id, so every button downloads its own file.
            builder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create(this, () => Download(id)));
            builder.AddAttribute(148, "ChildContent", (RenderFragment)(iconBuilder =>
                iconBuilder.AddMarkupContent(149, "<i class=\"fas fa-paperclip\"></i>")));
            builder.CloseComponent();
        }
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(161, "div");
        builder.AddAttribute(162, "class", "d-flex flex-wrap align-items-center mt-1");
        builder.OpenComponent<DropdownEnum<InvoiceStatusFilterUi>>(164);
        // Cast to the nullable type the dropdown's Value expects, showing the filter's current
        // status.
        builder.AddComponentParameter(165, "Value", (InvoiceStatusFilterUi?)_filter.InvoiceStatusFilter);
        // Selecting a value goes through InvoiceStatusFilterChanged, which updates _filter and
        // reloads the table from its first page.
        builder.AddComponentParameter(166, "ValueChanged",
            EventCallback.Factory.Create<InvoiceStatusFilterUi?>(this, InvoiceStatusFilterChanged));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
