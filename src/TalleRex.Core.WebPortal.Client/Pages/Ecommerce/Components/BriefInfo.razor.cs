/*
 * Shows a customer's subscription billing summary (balance, past-due amount, open invoice count,
 * next billing date and next billing amount) in one of two layouts, chosen by the cascaded view
 * mode. On initialization it reads the current user to decide whether the balance write-off action
 * is allowed, then loads the summary for UserId. One layout renders stat cards with a per-card
 * loading state. The other renders plain panels once data exists and a spinner until then. A
 * write-off asks for confirmation in the browser, calls the server, and reloads the summary so the
 * cards and button use fresh data.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.StatCard;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

public class BriefInfo : ComponentBase
{
    [Parameter] public int UserId { get; set; }
    [CascadingParameter] public ViewMode ViewMode { get; set; }

    [Inject] protected IEcommerceController EcommerceController { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }

    private SubscriptionsBriefInfoUi _info;
    private bool _isWriteOffLoading;
    private bool _canWriteOff;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var user = await AuthStateProvider.GetCurrentUser();
        // Write-off needs both billing-management rights and the Crud flag on the billing admin
        // menu permission. HasFlag also passes when Crud is combined with other bits.
        _canWriteOff = EcommerceHelper.CanManageBilling(user) &&
                       AuthHelper.GetPermission(
                           user,
                           PeerPerm.BRILALINBilling_BillingAdminMenu)
                           .HasFlag(RoleAccessTypeUi.Crud);

        // _info stays null until this returns, and every render path treats null as "not loaded
        // yet".
        _info = await EcommerceController.GetSubscriptionsBriefInfo(UserId);
    }

    private async Task WriteOff()
    {
        // Cancelling returns before the loading flag is touched, so the button never flickers into
        // a busy state.
        var confirmed = await JsHelper.Confirm(
            Js,
            LocalizationHelper.Localize<BriefInfo>(this, "WriteOffBalance_Confirm"));
        if (!confirmed)
            return;

        // The button reads this flag through its IsLoading parameter, so it shows as busy while
        // the server calls run.
        _isWriteOffLoading = true;
        try
        {
            await EcommerceController.WriteOffBalance(
                UserId,
                LocalizationHelper.Localize<BriefInfo>(this, "WriteOffBalance_Comment"));

            // The summary is reloaded so the button's visibility condition below is checked
            // against the balance after the write-off.
            _info = await EcommerceController.GetSubscriptionsBriefInfo(UserId);
        }
        finally
        {
            // This is reset even if the write-off or the reload throws. If the reload failed,
            // _info keeps its previous value.
            _isWriteOffLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ViewModeHelper.GetIsVw(ViewMode))
        {
            // In this layout the cards render before data arrives, each with a null value and
            // IsLoading set. The other layout shows a spinner instead.
            var isLoading = _info == null;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-container");
            // Card sequences are spaced by 10 because AddStatCard uses sequence through
            // sequence+4. For example, the card at 10 uses 10–14, so the next card can start at 20
            // without overlap.
            AddStatCard(builder, 10,
                LocalizationHelper.Localize<BriefInfo>(this, "Balance"),
                isLoading ? null : MoneyExtensions.ToUsdString(_info.CurrentBalance),
                "brilalin-scale", isLoading);
            AddStatCard(builder, 20,
                LocalizationHelper.Localize<BriefInfo>(this, "AmountPastDue"),
                isLoading ? null : MoneyExtensions.ToUsdString(_info.InvoicesAmountPastDue),
                "brilalin-dollar", isLoading);
            AddStatCard(builder, 30,
                LocalizationHelper.Localize<BriefInfo>(this, "OpenInvoices"),
                isLoading ? null : _info.OpenInvoices.ToString("N0"),
                "brilalin-invoice", isLoading);
            AddStatCard(builder, 40,
                LocalizationHelper.Localize<BriefInfo>(this, "NextBillingDate"),
                isLoading ? null : FormatNextBillingDate(),
                "brilalin-calendar-date", isLoading);
            AddStatCard(builder, 50,
                LocalizationHelper.Localize<BriefInfo>(this, "NextBillingAmount"),
                isLoading ? null : MoneyExtensions.ToUsdString(_info.NextBillingAmount),
                "brilalin-dollar", isLoading);
            builder.CloseElement();

            // The button appears only for a permitted user with loaded data, any nonzero balance
            // (negative included) and no active subscriptions.
            if (_canWriteOff && _info != null && _info.CurrentBalance != 0 && !_info.HasActiveSubscriptions)
            {
                builder.OpenElement(60, "div");
                builder.AddAttribute(61, "class", "mt-3");
                builder.OpenComponent<Button>(62);
                builder.AddComponentParameter(63, "Style", ButtonStyle.Danger);
                // Passing this as the receiver makes the component re-render after the handler
                // runs, which picks up the loading flag and the refreshed _info.
                builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, WriteOff));
                builder.AddComponentParameter(65, "IsLoading", _isWriteOffLoading);
                builder.AddComponentParameter(66, "IconClass", "fas brilalin-trash");
                // The child fragment is a separate render tree, so its sequence numbering starts
                // again at 0.
                builder.AddComponentParameter(67, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.Localize<BriefInfo>(this, "WriteOffBalance"))));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        else if (_info != null)
        {
            // This layout formats amounts as plain N2 numbers in the current culture and adds a
            // dollar icon instead of using ToUsdString. It renders only after _info has loaded.
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "d-flex");
            AddPanel(builder, 110,
                LocalizationHelper.Localize<BriefInfo>(this, "Balance"),
                "flex-fill", _info.CurrentBalance.ToString("N2"), true);
            AddPanel(builder, 120,
                LocalizationHelper.Localize<BriefInfo>(this, "AmountPastDue"),
                "flex-fill ml-4", _info.InvoicesAmountPastDue.ToString("N2"), true);
            AddPanel(builder, 130,
                LocalizationHelper.Localize<BriefInfo>(this, "OpenInvoices"),
                "flex-fill ml-4", _info.OpenInvoices.ToString("N0"), false);
            AddPanel(builder, 140,
                LocalizationHelper.Localize<BriefInfo>(this, "NextBillingDate"),
                "flex-fill ml-4", FormatNextBillingDate(), false);
            AddPanel(builder, 150,
                LocalizationHelper.Localize<BriefInfo>(this, "NextBillingAmount"),
                "flex-fill ml-4", _info.NextBillingAmount.ToString("N2"), true);
            builder.CloseElement();
        }
        else
        {
            // Shown in the non-stat-card layout while _info is still null.
            builder.OpenComponent<Spinner>(200);
            builder.AddComponentParameter(201, "Class", "spinner centered");
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// DateTime.MinValue serves as the "no next billing date" marker and is shown as the localized
    /// NA text. Any other value uses the current culture's short date pattern. This method assumes
    /// _info is non-null, which both callers check first.
    /// </summary>
    private string FormatNextBillingDate()
    {
        return _info.NextBillingDateTime.Equals(DateTime.MinValue)
            ? LocalizationHelper.Localize<BriefInfo>(this, "NA")
            : _info.NextBillingDateTime.ToString("d", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Each card uses five sequence numbers, from sequence through sequence+4.
    /// </summary>
    private static void AddStatCard(RenderTreeBuilder builder, int sequence, string title, string value, string icon, bool isLoading)
    {
        builder.OpenComponent<StatCard>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", title);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "Icon", icon);
        builder.AddComponentParameter(sequence + 4, "IsLoading", isLoading);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each panel uses four sequence numbers, from sequence through sequence+3, so starting points
    /// 110, 120 and so on never collide.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string title, string cssClass, string value, bool showDollarIcon)
    {
        builder.OpenComponent<Panel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", title);
        builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "card-body");
            content.OpenElement(2, "h1");
            content.AddAttribute(3, "class", "margin-top-10 margin-bottom-10");
            // The icon is inserted as raw markup. The value goes through AddContent, so it is
            // rendered as encoded text.
            if (showDollarIcon)
                content.AddMarkupContent(4, "<i class=\"fas fa-dollar-sign\"></i>");
            content.AddContent(5, value);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
