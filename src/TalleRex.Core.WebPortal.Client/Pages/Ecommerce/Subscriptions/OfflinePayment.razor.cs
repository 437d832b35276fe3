/*
 * Drives a Blazor page that records an offline payment against a subscription's unpaid invoices.
 * Initialization loads the caller's permissions, the customer's payment profiles and the unpaid
 * invoices, then builds a SubscriptionOfflinePaymentModel. The entered amount and the table
 * selection feed the running totals, which spread the amount over the selected invoices in
 * creation order and show due, applied and over- or underpayment in the footer. Apply validates
 * the form, copies the per-invoice payments into the model, sends it to IEcommerceController and
 * returns to the subscription edit page. The render tree is built by hand, and the form and table
 * references it captures are used by the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/ecommerce/subscriptions/offline-payment")]
public class OfflinePayment : ComponentBase
{
    /// <summary>
    /// Dropdown entries for the payment selector: real profile ids are positive, and for users who
    /// may record payments two negative keys are added, each the negated value of a
    /// TransactionTypeUi member.
    /// </summary>
    private DropdownItem<int>[] _paymentProfiles;
    /// <summary>
    /// Stays null until OnInitializedAsync finishes; rendering shows a spinner and every handler
    /// returns early while it is null.
    /// </summary>
    private SubscriptionOfflinePaymentModel _model;
    private bool _isUpdating;
    private bool _isOfflineModeAllowed;
    private bool _isCommentAllowed;
    private bool _canRecordPayments;
    /// <summary>
    /// Set by the reference capture in RenderPageContent, so it is null before the first render
    /// with a model.
    /// </summary>
    private EditForm _form;
    /// <summary>
    /// Captured in RenderFormContent; the amount and selection handlers check it for null before
    /// use.
    /// </summary>
    private SimpleTable<InvoiceRow> _table;
    /// <summary>
    /// Unpaid invoices sorted by CreatedAt; the order matters because OnTableSelectionChanged fills
    /// selected rows in array order.
    /// </summary>
    private InvoiceRow[] _invoiceRows;
    /// <summary>
    /// Footer totals, written only by AmountChanged and OnTableSelectionChanged and read by
    /// RenderFooter.
    /// </summary>
    private decimal _paymentDue;
    private decimal _appliedPayment;
    private decimal _overpayment;

    /// <summary>
    /// The user, subscription and parent ids come from the query string and are reused for loading
    /// data, building the model and building the return URL.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int RecordId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "parentId")]
    public int ParentId { get; set; }

    [Inject] 
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IEcommerceController EcommerceController { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject] 
    protected AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// Permissions are resolved before the profiles are loaded, because InitializePaymentProfiles
    /// reads _canRecordPayments to decide whether to add the financial-record entries.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var loggedUser = await AuthStateProvider.GetCurrentUser();
        // Recording payments needs both billing management rights and the Use flag on the offline
        // payment permission.
        _canRecordPayments = EcommerceHelper
                                 .CanManageBilling(loggedUser) &&
                             AuthHelper.GetPermission(loggedUser, PeerPerm.OfflinePayment_Enable)
                                 .HasFlag(RoleAccessTypeUi.Use);
        await InitializePaymentProfiles();
        // The invoices come back in any order and are sorted here so the fill order in
        // OnTableSelectionChanged follows creation time.
        var invoiceRows = await EcommerceController.GetSubscriptionNotPaidInvoices(UserId, RecordId);
        _invoiceRows = invoiceRows.OrderBy(x => x.CreatedAt).ToArray();
        // Offline mode also requires _canRecordPayments, so a user without billing rights never
        // gets it even with the offline-mode permission.
        _isOfflineModeAllowed = _canRecordPayments && AuthHelper
                               .GetPermission(loggedUser, PeerPerm.OfflinePayment_OfflineMode)
                               .HasFlag(RoleAccessTypeUi.Use);
        // The comment permission is checked on its own, without _canRecordPayments.
        _isCommentAllowed = AuthHelper
                               .GetPermission(loggedUser, PeerPerm.OfflinePayment_Comment)
                               .HasFlag(RoleAccessTypeUi.Use);
        // Users who may record payments start on the add-financial-record entry; others start on
        // the first real profile, or 0 when the customer has no profile without a credit account.
        _model = new SubscriptionOfflinePaymentModel
        {
            UserId = UserId,
            SubscriptionId = RecordId,
            PaymentProfileId = _canRecordPayments ? -(int)TransactionTypeUi.AddFinancialRecord : _paymentProfiles?.FirstOrDefault()?.Key ?? 0,
            TransactionType = _canRecordPayments ? TransactionTypeUi.AddFinancialRecord : TransactionTypeUi.OfflinePayment
        };
    }

    /// <summary>
    /// Builds _paymentProfiles from the customer's profiles; it must run after _canRecordPayments
    /// is set.
    /// </summary>
    private async Task InitializePaymentProfiles()
    {
        var profiles = await EcommerceController.GetCustomerPaymentProfiles(UserId);
        var paymentProfiles = profiles
                              .Where(o => o.CreditAccount == null)
                              .Select(o => new DropdownItem<int>(o.Id, o.Name ?? string.Empty));
        var items = paymentProfiles.ToList();
        if (_canRecordPayments)
        {
            // The financial-record entries go at the front with negated enum values as keys, so
            // they can never collide with the positive ids of real profiles and
            // PaymentProfileChanged can turn a key back into a transaction type.
            items.InsertRange(0, 
            [
                new DropdownItem<int>(-(int)TransactionTypeUi.AddFinancialRecord,LocalizationHelper.Localize(TransactionTypeUi.AddFinancialRecord)),
                new DropdownItem<int>(-(int)TransactionTypeUi.EditFinancialRecord, LocalizationHelper.Localize(TransactionTypeUi.EditFinancialRecord)),
            ]);
        }
        _paymentProfiles = items.ToArray();
    }

    /// <summary>
    /// Submit handler wired to the form's OnValidSubmit; it sends the model with one
    /// InvoicePaymentUi per row that has a non-zero payment.
    /// </summary>
    private async Task Apply()
    {
        // Nothing is sent when validation fails or the model or invoice list has not been loaded.
        if (await _form?.Validate() == false || _model == null || _invoiceRows == null)
        {
            return;
        }

        // _isUpdating disables the form and shows the save button as loading while the request
        // runs.
        _isUpdating = true;
        try
        {
            var invoiceAmount = new List<InvoicePaymentUi>();
            foreach (var invoice in _invoiceRows)
            {
                // Rows with no payment or a zero payment are skipped, so only invoices that
                // received part of the amount are sent.
                if (invoice.Payment.HasValue && invoice.Payment.Value != decimal.Zero)
                {
                    // Rows without a positive id are not added to the request; an error toast is
                    // shown for each such row and the loop goes on with the rest.
                    if (invoice.Id > 0)
                    {
                        invoiceAmount.Add(new InvoicePaymentUi
                        {
                            InvoiceId = invoice.Id,
                            Amount = invoice.Payment.Value,
                            UserId = UserId
                        });
                    }
                    else
                    {
                        await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "InvoicePaymentsError"));
                    }
                }
            }

            // The invoice payment list replaces any earlier one on the model each time Apply runs.
            _model.InvoiceAmount = invoiceAmount.ToArray();
            await EcommerceController.ProcessEcSubscriptionOfflinePayment(_model);
            // The page leaves only after the controller call returns; if it throws, the error is
            // toasted and the user stays on the form with the entered data.
            RedirectToSubscription();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the form is usable again after either outcome.
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Called by the dropzone with a JSON array of uploaded file ids, for example "[12,15]", which
    /// is appended to the model's attachment ids.
    /// </summary>
    private void OnUploadSuccess(string fileIds)
    {
        if (string.IsNullOrEmpty(fileIds))
        {
            return;
        }

        var fileIdsArray = JsonConvert.DeserializeObject<int[]>(fileIds);
        if (fileIdsArray == null)
        {
            return;
        }

        // The ids are appended only when AttachmentIds already holds an array; when it is null the
        // uploaded ids are not stored.
        if (_model?.AttachmentIds != null)
        {
            _model.AttachmentIds = _model.AttachmentIds.Concat(fileIdsArray).ToArray();
        }
    }

    /// <summary>
    /// Returns to the subscription edit page, carrying the record and parent ids as
    /// invariant-culture strings so the query values do not depend on the user's locale.
    /// </summary>
    private void RedirectToSubscription()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams
        {
            { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
            { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
        }));
    }

    /// <summary>
    /// Handler for the amount input; a new amount discards every earlier split, so all row payments
    /// are cleared and the whole amount counts as overpayment until the selection is processed
    /// again.
    /// </summary>
    private async Task AmountChanged(decimal amount)
    {
        if (_model == null || _invoiceRows == null)
        {
            return;
        }

        _model.Amount = amount;
        // Clears Payment on each row so the table shows no split for the new amount.
        _invoiceRows.ToList().ForEach(x => x.Payment = null);
        _appliedPayment = _paymentDue = decimal.Zero;
        _overpayment = amount;
        // The table reloads through its Data delegate, which returns the same _invoiceRows array,
        // so the cleared payments show at once.
        if(_table != null)
        {
            await _table.Reload();
        }
    }

    /// <summary>
    /// Builds the PDF link for an invoice row; rows without a positive id get an empty URL.
    /// </summary>
    private string GetInvoiceUrl(int id)
    {
        if (id <= 0)
        {
            return string.Empty;
        }
        return $"/api/InvoicePdf?invoiceId={id}&userId={UserId}";
    }

    /// <summary>
    /// Handler for the payment selector; a negative key is negated back into its TransactionTypeUi
    /// member and a positive key means a real profile paid offline.
    /// </summary>
    private void PaymentProfileChanged(int paymentProfileId)
    {
        if(_model == null)
        {
            return;
        }
        _model.PaymentProfileId = paymentProfileId;
        // For example, choosing the entry keyed -(int)TransactionTypeUi.EditFinancialRecord sets
        // TransactionType to EditFinancialRecord, while any positive profile id gives
        // OfflinePayment.
        _model.TransactionType = paymentProfileId < 0 ? (TransactionTypeUi)Enum.ToObject(typeof(TransactionTypeUi), -paymentProfileId) : TransactionTypeUi.OfflinePayment;
        // The check number is entered only for new financial records, so any other choice clears
        // it so that a value typed earlier is not submitted.
        if(_model.TransactionType != TransactionTypeUi.AddFinancialRecord)
        {
            _model.CheckNumber = null;
        }
    }

    /// <summary>
    /// Handler for the table's selection event; it rebuilds each row's payment and the footer
    /// totals from the current selection and the entered amount.
    /// </summary>
    private async Task OnTableSelectionChanged()
    {
        if(_table == null || _invoiceRows == null)
        {
            return;
        }

        // With no positive amount there is nothing to spread, so the table is only reloaded and
        // the row payments stay as they are.
        if (_model == null || _model.Amount <= decimal.Zero)
        {
            await _table.Reload();
            return;
        }
        
        // The due and applied totals are rebuilt from scratch on every selection change. The loop
        // below keeps _appliedPayment as the running total of this pass.
        _paymentDue = _appliedPayment = default;
        foreach (var invoiceRow in _invoiceRows)
        {
            if (_table.Selected.Contains(invoiceRow))
            {
                // Fills selected rows in CreatedAt order: each takes what is left of the amount
                // after earlier rows, capped at its unpaid balance. _appliedPayment holds the
                // payments given to rows handled so far in this pass.
                var payment = _model.Amount - _appliedPayment;
                // A row whose UnpaidAmount is null fails the comparison and gets the remaining
                // amount; Math.Max keeps later rows at zero once the amount is used up instead of
                // going negative.
                invoiceRow.Payment = payment > invoiceRow.UnpaidAmount ? invoiceRow.UnpaidAmount : Math.Max(payment, default);
                // _paymentDue adds up the full unpaid balance of every selected row, whatever part
                // of it was paid.
                _paymentDue += invoiceRow.UnpaidAmount ?? default;
                _appliedPayment += invoiceRow.Payment ?? default;
            }
            else
            {
                // Unselected rows lose their payment so Apply does not send them.
                invoiceRow.Payment = null;
            }
        }
        // Summing nullable decimals skips rows with no unpaid amount.
        var unpaidSum = _table.Selected.Sum(x => x.UnpaidAmount) ?? default;
        // Example: amount 150 with selected unpaid balances 100 and 80 gives payments 100 and 50,
        // applied 150 below unpaid 180, so the value is the 30 shortfall; amount 200 gives
        // payments 100 and 80, applied equals unpaid, so the value is 200 minus 180, that is 20
        // extra.
        _overpayment = Math.Abs(_appliedPayment < unpaidSum ? _appliedPayment - unpaidSum : _model.Amount - _appliedPayment);
    }

    /// <summary>
    /// Wraps the page in PageContainerExt, handing the real content in as a RenderFragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Ecommerce_SubscriptionsOfflinePayment);
        builder.AddComponentParameter(2, "Class", "redesigned header-border-bottom");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The form appears only after initialization has built the model; until then a spinner is
        // shown.
        if (_model != null)
        {
            builder.OpenComponent<ProductHeader>(1);
            builder.AddComponentParameter(2, "UserId", UserId);
            builder.AddComponentParameter(3, "RecordId", RecordId);
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(4);
            builder.AddComponentParameter(5, "disabled", _isUpdating);
            builder.AddComponentParameter(6, "Model", _model);
            builder.AddComponentParameter(7, "OnValidSubmit",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, new Func<Task>(Apply)));
            builder.AddComponentParameter(8, "FormClass", "responsive-container");
            // The edit context passed by the form is ignored; the content reads and writes _model
            // directly.
            builder.AddComponentParameter(9, "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => RenderFormContent));
            builder.AddComponentReferenceCapture(10, value => _form = (EditForm)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Spinner>(11);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the input fields, the invoice table and the submit panel; it runs only when _model
    /// is set, so _model is used without null checks here.
    /// </summary>
    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "horizontal-form mb-4");

        builder.OpenComponent<EditorWithLabelFor<int>>(2);
        builder.AddComponentParameter(3, "For", (Expression<Func<int>>)(() => _model.PaymentProfileId));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<SelectInput<int>>(5);
            editor.AddComponentParameter(6, "Value", _model.PaymentProfileId);
            editor.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(PaymentProfileChanged)));
            editor.AddComponentParameter(8, "Items", _paymentProfiles);
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        // The check number input shows only while the add-financial-record entry is selected,
        // matching the clearing in PaymentProfileChanged.
        if (_model.PaymentProfileId == -(int)TransactionTypeUi.AddFinancialRecord)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(9);
            builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _model.CheckNumber));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(12);
                editor.AddComponentParameter(13, "Value", _model.CheckNumber);
                editor.AddComponentParameter(14, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, new Action<string>(value => _model.CheckNumber = value)));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<CheckBoxFor<bool>>(15);
        // Offline mode can be toggled only for a real payment profile (positive id) and only with
        // the offline-mode permission; the financial-record entries always leave it disabled.
        builder.AddComponentParameter(16, "Disabled", !(_model.PaymentProfileId > 0 && _isOfflineModeAllowed));
        builder.AddComponentParameter(17, "For", (Expression<Func<bool>>)(() => _model.OfflineMode));
        builder.AddComponentParameter(18, "Checked", _model.OfflineMode);
        builder.AddComponentParameter(19, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, new Action<bool>(value => _model.OfflineMode = value)));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<decimal>>(20);
        builder.AddComponentParameter(21, "For", (Expression<Func<decimal>>)(() => _model.Amount));
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<NumberInput<decimal>>(23);
            editor.AddComponentParameter(24, "Value", _model.Amount);
            // Amount changes go through AmountChanged so the split and totals are reset together
            // with the value.
            editor.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<decimal>(this, new Func<decimal, Task>(AmountChanged)));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        // The comment box is rendered only with the comment permission, so without it the model's
        // Comment stays as initialized.
        if (_isCommentAllowed)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(26);
            builder.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => _model.Comment));
            builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(29);
                editor.AddComponentParameter(30, "Rows", (int?)5);
                editor.AddComponentParameter(31, "Value", _model.Comment);
                editor.AddComponentParameter(32, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, new Action<string>(value => _model.Comment = value)));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<EditorWithLabelFor<int[]>>(33);
        builder.AddComponentParameter(34, "For", (Expression<Func<int[]>>)(() => _model.AttachmentIds));
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TalleRex.Core.WebPortal.Components.Dropzone.Dropzone>(36);
            editor.AddComponentParameter(37, "Class", "mt-2");
            // Uploads go to the ecommerce upload endpoint, and the ids it returns reach the model
            // through OnUploadSuccess.
            editor.AddComponentParameter(38, "UploadUrl", "/api/Ecommerce/UploadFile");
            editor.AddComponentParameter(39, "OnSuccess", EventCallback.Factory.Create<string>(this, new Action<string>(OnUploadSuccess)));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<SimpleTable<InvoiceRow>>(40);
        builder.AddComponentParameter(41, "Data",
            new Func<Task<InvoiceRow[]>>(() => Task.FromResult(_invoiceRows ?? Array.Empty<InvoiceRow>())));
        builder.AddComponentParameter(42, "DefaultOrderBy", "CreatedAt");
        builder.AddComponentParameter(43, "ShowInPanel", false);
        builder.AddComponentParameter(44, "Selectable", true);
        builder.AddComponentParameter(45, "ShowColumnVisibility", false);
        builder.AddComponentParameter(46, "ShowPager", false);
        builder.AddComponentParameter(47, "ShowPageSize", false);
        // Selection changes run OnTableSelectionChanged, which spreads the amount over the
        // selected rows and updates the footer totals.
        builder.AddComponentParameter(48, "OnSelectedChanged",
            EventCallback.Factory.Create<InvoiceRow[]>(this, new Func<Task>(OnTableSelectionChanged)));
        builder.AddComponentParameter(49, "Columns", (RenderFragment)RenderColumns);
        builder.AddComponentParameter(50, "Footer", (RenderFragment)RenderFooter);
        builder.AddComponentReferenceCapture(51, value => _table = (SimpleTable<InvoiceRow>)value);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(52);
        builder.AddComponentParameter(53, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(54, "ShowSaveButton", true);
        builder.AddComponentParameter(55, "ClearContainerStyle", true);
        builder.AddComponentParameter(56, "IsSaveLoading", _isUpdating);
        builder.AddComponentParameter(57, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(RedirectToSubscription)));
        builder.AddComponentParameter(58, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "BackToSubscription"));
        builder.AddComponentParameter(59, "SaveButtonText", LocalizationHelper.Localize(this, "ApplyPayment"));
        builder.CloseComponent();
    }

    /// <summary>
    /// Defines five columns: a custom invoice cell, comment, amount, unpaid amount and a read-only
    /// view of the payment given to each row.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<InvoiceRow>>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Invoice"));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<InvoiceRow>)(invoice => cell => RenderInvoiceCell(cell, invoice)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceRow>>(3);
        builder.AddComponentParameter(4, "Field", (Expression<Func<InvoiceRow, object>>)(x => x.Comment));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceRow>>(5);
        builder.AddComponentParameter(6, "Field", (Expression<Func<InvoiceRow, object>>)(x => x.Amount));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceRow>>(7);
        builder.AddComponentParameter(8, "Field", (Expression<Func<InvoiceRow, object>>)(x => x.UnpaidAmount));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<InvoiceRow>>(9);
        builder.AddComponentParameter(10, "Field", (Expression<Func<InvoiceRow, object>>)(x => x.Payment));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment<InvoiceRow>)(invoice => cell =>
        {
            cell.OpenComponent<TextInput<string>>(12);
            // The payment is shown with two decimals and is read-only because it is only set by
            // OnTableSelectionChanged; a row without a payment shows an empty box.
            cell.AddComponentParameter(13, "Value", invoice.Payment.HasValue ? $"{invoice.Payment:N2}" : string.Empty);
            cell.AddComponentParameter(14, "ReadOnly", true);
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the invoice number with a link that opens its PDF in a new tab, and the creation time
    /// below it.
    /// </summary>
    private void RenderInvoiceCell(RenderTreeBuilder builder, InvoiceRow invoice)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "invoice-id mr-2");
        builder.AddContent(6, "# ");
        builder.AddContent(7, invoice.Id);
        builder.CloseElement();
        builder.OpenComponent<LinkButton>(8);
        builder.AddComponentParameter(9, "Target", "_blank");
        // For a row without a positive id the link gets an empty URL from GetInvoiceUrl.
        builder.AddComponentParameter(10, "Url", GetInvoiceUrl(invoice.Id));
        builder.AddComponentParameter(11, "Class", "view-invoice");
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(link => link.AddMarkupContent(13, "<span class=\"fas brilalin-eye\"></span>")));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "created-at");
        builder.OpenElement(16, "span");
        builder.AddContent(17, invoice.CreatedAt);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders the totals row under the table from the values held in the total fields, each
    /// formatted with two decimals.
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "colspan", "6");
        builder.AddAttribute(2, "class", "text-right");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "total-grid");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "title");
        builder.AddContent(7, LocalizationHelper.Localize(this, "PaymentDue"));
        builder.CloseElement();
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "value");
        builder.AddContent(10, $"{_paymentDue:N2}");
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "title");
        builder.AddContent(13, LocalizationHelper.Localize(this, "AppliedPayment"));
        builder.CloseElement();
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "value");
        builder.AddContent(16, $"{_appliedPayment:N2}");
        builder.CloseElement();

        // The third line appears only when the amount differs from the total due; the label is
        // Underpayment when the amount is smaller and Overpayment otherwise, and both show
        // _overpayment, which holds the size of the gap.
        if (_model.Amount != _paymentDue)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "title");
            builder.AddContent(19, LocalizationHelper.Localize(this, _model.Amount < _paymentDue ? "Underpayment" : "Overpayment"));
            builder.CloseElement();
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "value");
            builder.AddContent(22, $"{_overpayment:N2}");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
