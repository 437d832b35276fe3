/*
 * Renders a purchase summary panel by building the Blazor render tree by hand. The panel has a
 * header, an optional billing start date row, today's and recurring charge breakdowns, a grand
 * total, an optional payment profile selector, Purchase and Cancel buttons, and the confirmation
 * email. Every value comes from parameters, and edits go back to the parent through the paired
 * Changed callbacks, so the component keeps no state of its own. The charge breakdowns come from
 * AddChargesSection, which hands each row to AddSectionItem, and both offset sequence numbers from
 * a base they are given. All visible text goes through Localize.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

public class PurchaseOverview : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute on each element this component emits, which is how Blazor CSS
    /// isolation marks elements; the child components rendered here (DateInput, Button,
    /// SelectInput) are not given it.
    /// </summary>
    private const string ScopeId = "b-u0z9ochc1h";

    /// <summary>
    /// When null, both charge sections and the grand total are skipped entirely.
    /// </summary>
    [Parameter] public PurchasePaymentInfoModel PaymentInfo { get; set; }
    [Parameter] public string ConfirmationEmail { get; set; }
    /// <summary>
    /// When null, the whole billing start date row is omitted, even if IsSettingBillingDateEnabled
    /// is true.
    /// </summary>
    [Parameter] public DateTime? BillingStartDate { get; set; }
    /// <summary>
    /// Forwarded to DateInput; the parent has to store the new value and pass it back through
    /// BillingStartDate for the display to change.
    /// </summary>
    [Parameter] public EventCallback<DateTime?> BillingStartDateChanged { get; set; }
    [Parameter] public EventCallback Purchase { get; set; }
    [Parameter] public string CancelNavigateUrl { get; set; }
    [Parameter] public bool IsSettingBillingDateEnabled { get; set; }
    /// <summary>
    /// Disables only the Purchase button; Cancel stays usable while updating.
    /// </summary>
    [Parameter] public bool IsUpdating { get; set; }
    [Parameter] public bool IsPaymentProfileVisible { get; set; }
    [Parameter] public DropdownItem<int?>[] PaymentProfiles { get; set; }
    [Parameter] public int? PaymentProfileId { get; set; }
    [Parameter] public EventCallback<int?> PaymentProfileIdChanged { get; set; }
    /// <summary>
    /// Handed to the validation wrapper as its For expression; when null, the payment profile
    /// section is not rendered even if IsPaymentProfileVisible is true.
    /// </summary>
    [Parameter] public Expression<Func<int?>> PaymentProfileFor { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals at each call site, with the helper blocks offset from
    /// bases 30 and 70. Each structural position therefore gets the same number on every render,
    /// which Blazor's diffing relies on.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cart-overview");
        builder.AddAttribute(2, ScopeId);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "header padding-lr");
        builder.AddAttribute(5, ScopeId);
        builder.AddContent(6, Localize("PurchaseSummary"));
        builder.CloseElement();

        if (BillingStartDate.HasValue)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "billing-start-date section-item padding-lr");
            builder.AddAttribute(9, ScopeId);

            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "billing-start-date-label");
            builder.AddAttribute(12, ScopeId);
            builder.AddContent(13, Localize("BillingStartDate"));
            builder.CloseElement();

            // Chooses between an editable date input and a plain read-only text span.
            if (IsSettingBillingDateEnabled)
            {
                builder.OpenComponent<DateInput>(14);
                builder.AddComponentParameter(15, "Value", BillingStartDate);
                // The parent's callback is wrapped so that a date picked in DateInput goes
                // straight to the parent.
                builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, BillingStartDateChanged));
                builder.AddComponentParameter(17, "class", "w-auto");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(18, "span");
                builder.AddAttribute(19, "class", "billing-start-date-value");
                builder.AddAttribute(20, ScopeId);
                // Formats with the current culture's short date pattern, without a time part.
                builder.AddContent(21, BillingStartDate.Value.ToString("d"));
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        if (PaymentInfo != null)
        {
            // The today section uses the one-time payment fields; each amount is turned into a
            // display string before it reaches the helper.
            AddChargesSection(builder, 30, "section section-main padding-lr", "TodayCharges",
                PaymentInfo.OneTimePaymentValue.ToUsdString(),
                PaymentInfo.OneTimePaymentTax.ToUsdString(),
                PaymentInfo.OneTimePaymentTotal.ToUsdString());

            AddChargesSection(builder, 70, "section padding-lr", "RecurringPayment",
                PaymentInfo.RecurringPaymentValue.ToUsdString(),
                PaymentInfo.RecurringPaymentTax.ToUsdString(),
                PaymentInfo.RecurringPaymentTotal.ToUsdString());

            // The grand total line shows OneTimePaymentTotal, the same figure as the today
            // section's total, rather than adding the recurring total to it.
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "total padding-lr");
            builder.AddAttribute(112, ScopeId);

            builder.OpenElement(113, "span");
            builder.AddAttribute(114, "class", "label");
            builder.AddAttribute(115, ScopeId);
            builder.AddContent(116, Localize("Total"));
            builder.CloseElement();

            builder.OpenElement(117, "span");
            builder.AddAttribute(118, "class", "value");
            builder.AddAttribute(119, ScopeId);
            builder.AddContent(120, PaymentInfo.OneTimePaymentTotal.ToUsdString());
            builder.CloseElement();

            builder.CloseElement();
        }

        // Both the visibility flag and the For expression are required before the selector is
        // shown.
        if (IsPaymentProfileVisible && PaymentProfileFor != null)
        {
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "section payment-profile padding-lr");
            builder.AddAttribute(132, ScopeId);

            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "sub-header");
            builder.AddAttribute(135, ScopeId);
            builder.AddContent(136, Localize("PaymentProfile"));
            builder.CloseElement();

            builder.OpenComponent<EditorWithValidatiorFor<int?>>(137);
            builder.AddComponentParameter(138, "For", PaymentProfileFor);
            // The select input is rendered inside the validation wrapper through a ChildContent
            // fragment with its own builder, so validation messages can be attached to it.
            builder.AddComponentParameter(139, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<SelectInput<int?>>(140);
                editor.AddComponentParameter(141, "Value", PaymentProfileId);
                // The value and callback pair works like the date input: a selection reaches the
                // parent, which must pass it back through PaymentProfileId.
                editor.AddComponentParameter(142, "ValueChanged", EventCallback.Factory.Create<int?>(this, PaymentProfileIdChanged));
                editor.AddComponentParameter(143, "Items", PaymentProfiles);
                // Localized placeholder text for the select input.
                editor.AddComponentParameter(144, "Placeholder", Localize("SelectProfile"));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "buttons padding-lr");
        builder.AddAttribute(152, ScopeId);

        builder.OpenComponent<Button>(153);
        builder.AddComponentParameter(154, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(155, "Disabled", IsUpdating);
        // Clicking invokes the parent's Purchase callback; the component does nothing else on
        // purchase.
        builder.AddComponentParameter(156, "OnClick", EventCallback.Factory.Create(this, Purchase));
        builder.AddComponentParameter(157, "ChildContent", (RenderFragment)(content => content.AddContent(158, Localize("Purchase"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(159);
        builder.AddComponentParameter(160, "Style", ButtonStyle.Link);
        builder.AddComponentParameter(161, "Class", "cancel-button");
        // Cancel has no callback and only navigates to the URL the parent supplies.
        builder.AddComponentParameter(162, "NavigateUrl", CancelNavigateUrl);
        builder.AddComponentParameter(163, "ChildContent", (RenderFragment)(content => content.AddContent(164, Localize("Cancel"))));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(170, "div");
        builder.AddAttribute(171, "class", "padding-lr confirmation");
        builder.AddAttribute(172, ScopeId);

        builder.OpenElement(173, "span");
        builder.AddAttribute(174, "class", "confirmation-email-label");
        builder.AddAttribute(175, ScopeId);
        builder.AddContent(176, Localize("ConfirmationEmailLabel"));
        builder.CloseElement();

        // Inserted as raw markup so that the line break also carries the scope attribute and picks
        // up the scoped styles.
        builder.AddMarkupContent(177, $"<br {ScopeId}>");

        builder.OpenElement(178, "span");
        builder.AddAttribute(179, "class", "confirmation-email");
        builder.AddAttribute(180, ScopeId);
        // Added as text content, not markup, so the address is shown literally.
        builder.AddContent(181, ConfirmationEmail);
        builder.CloseElement();

        builder.CloseElement();

        // Closes the root cart-overview div opened at sequence 0.
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one charge block: a localized sub-header followed by Subtotal, Tax and Total rows at
    /// offsets +10, +20 and +30. For base 30, the rows start at 40, 50 and 60.
    /// </summary>
    private void AddChargesSection(RenderTreeBuilder builder, int sequence, string cssClass, string headerKey,
        string subtotal, string tax, string total)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, ScopeId);

        builder.OpenElement(sequence + 3, "div");
        builder.AddAttribute(sequence + 4, "class", "sub-header");
        builder.AddAttribute(sequence + 5, ScopeId);
        builder.AddContent(sequence + 6, Localize(headerKey));
        builder.CloseElement();

        AddSectionItem(builder, sequence + 10, "label", "Subtotal", subtotal);
        // The extra tax class marks only the tax label for different styling.
        AddSectionItem(builder, sequence + 20, "label tax", "Tax", tax);
        AddSectionItem(builder, sequence + 30, "label", "Total", total);

        builder.CloseElement();
    }

    /// <summary>
    /// Emits a section-item span holding a localized label span and a value span, using sequence
    /// numbers from sequence up to sequence+10.
    /// </summary>
    private void AddSectionItem(RenderTreeBuilder builder, int sequence, string labelClass, string labelKey, string value)
    {
        builder.OpenElement(sequence, "span");
        builder.AddAttribute(sequence + 1, "class", "section-item");
        builder.AddAttribute(sequence + 2, ScopeId);

        builder.OpenElement(sequence + 3, "span");
        builder.AddAttribute(sequence + 4, "class", labelClass);
        builder.AddAttribute(sequence + 5, ScopeId);
        builder.AddContent(sequence + 6, Localize(labelKey));
        builder.CloseElement();

        builder.OpenElement(sequence + 7, "span");
        builder.AddAttribute(sequence + 8, "class", "value");
        builder.AddAttribute(sequence + 9, ScopeId);
        builder.AddContent(sequence + 10, value);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Resolves text keys through LocalizationHelper, scoped to the PurchaseOverview type and this
    /// instance.
    /// </summary>
    private string Localize(string key) => LocalizationHelper.Localize<PurchaseOverview>(this, key, null);
}
