/*
 * Renders a payment-profile picker for one user: a dropdown of the user's saved payment profiles,
 * an Edit link for the selected profile, a Create button, and a modal for editing or creating a
 * profile. On first initialization it reads the user's credit-limit policy and then loads the
 * profiles, so the policy flag is known before the list is built. Changes in the dropdown are only
 * passed up to the parent. When the modal reports a save, the list is loaded again.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

public class PaymentProfileEditor : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute on each element this component renders, so that Blazor scoped CSS
    /// rules match these elements.
    /// </summary>
    private const string CssScope = "b-o9gjfxk5ni";

    [Parameter] public int UserId { get; set; }
    [Parameter] public int? PaymentProfileId { get; set; }
    [Parameter] public EventCallback<int?> PaymentProfileIdChanged { get; set; }
    /// <summary>
    /// Passed to the label wrapper, which resolves the label and validation for the bound property
    /// from this expression.
    /// </summary>
    [Parameter] public Expression<Func<int?>> For { get; set; } = null!;
    [Parameter] public bool Disabled { get; set; }

    [Inject]
    protected IEcommercePoliciesController EcommercePoliciesController { get; set; } = null!;
    [Inject]
    protected IEcommerceController EcommerceController { get; set; } = null!;

    /// <summary>
    /// The array that is handed to the dropdown. It is replaced as a whole on each reload and is
    /// empty until the first load finishes.
    /// </summary>
    private DropdownItem<int?>[] _paymentProfiles = [];
    private bool _isCreditLimitEnabled;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Must run before InitializePaymentProfiles, which reads this flag to decide whether to
        // add the credit-account entry.
        _isCreditLimitEnabled = (await EcommercePoliciesController.GetCreditLimitPolicySettings(UserId)).Enabled;
        await InitializePaymentProfiles();
    }

    /// <summary>
    /// Also runs as the modal's PaymentProfileSaved callback, so the dropdown shows newly created
    /// or renamed profiles.
    /// </summary>
    private async Task InitializePaymentProfiles()
    {
        // A profile with a null Name gets empty display text.
        var paymentMethods = (await EcommerceController.GetCustomerPaymentProfiles(UserId))
            .Select(o => new DropdownItem<int?>(o.Id, o.Name ?? string.Empty)).ToList();

        if (_isCreditLimitEnabled)
        {
            // The credit account uses the value 0, which no listed profile seems meant to use. For
            // example, with credit enabled and profiles (5, "Visa") and (8, null), the list
            // becomes [0 CreditAccount, 5 Visa, 8 ""].
            paymentMethods.Insert(0, new DropdownItem<int?>(0, this.Localize("CreditAccount")));
        }
        _paymentProfiles = paymentMethods.ToArray();
    }

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
    /// render completes.
    /// </summary>
    private PaymentProfileModal _paymentProfileForm = null!;

    /// <summary>
    /// An id of 0 opens the modal for creating a new profile. A positive id edits that profile.
    /// </summary>
    private async Task OpenEditPaymentProfileModal(int id)
    {
        await _paymentProfileForm.Open(id);
    }

    /// <summary>
    /// Only raises the parent's callback. The shown value changes only when the parent passes a new
    /// PaymentProfileId back in.
    /// </summary>
    private async Task PaymentProfileIdHandler(int? newValue)
    {
        await PaymentProfileIdChanged.InvokeAsync(newValue);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "payment-profile-editor");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<EditorWithLabelFor<int?>>(3);
        builder.AddComponentParameter(4, "For", For);
        builder.AddComponentParameter(5, "Class", "mb-2");
        // The selector markup is built in BuildProfileSelector and passed as the label wrapper's
        // content. The sequence numbers there continue this method's numbering, so they stay
        // unique.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildProfileSelector);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(28, "\r\n");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "create-payment-profile");
        builder.AddAttribute(31, CssScope);
        builder.OpenComponent<EditorWithLabel>(32);
        // A single-space label keeps the label row present above the button.
        builder.AddComponentParameter(33, "Label", " ");
        builder.AddComponentParameter(34, "ChildContent", (RenderFragment)BuildCreateButton);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(41, "\r\n\r\n");
        builder.OpenComponent<PaymentProfileModal>(42);
        builder.AddComponentParameter(43, "UserId", UserId);
        builder.AddComponentParameter(44, "PaymentProfileSaved", EventCallback.Factory.Create(this, InitializePaymentProfiles));
        builder.AddComponentReferenceCapture(45, component => _paymentProfileForm = (PaymentProfileModal)component);
        builder.CloseComponent();
    }

    private void BuildProfileSelector(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "value-content");
        builder.AddAttribute(9, CssScope);
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "value");
        builder.AddAttribute(12, CssScope);
        builder.OpenComponent<SelectInput<int?>>(13);
        builder.AddComponentParameter(14, "Value", PaymentProfileId);
        builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int?>(this, PaymentProfileIdHandler));
        builder.AddComponentParameter(16, "Items", _paymentProfiles);
        builder.AddComponentParameter(17, "Disabled", Disabled);
        builder.AddComponentParameter(18, "Placeholder", this.Localize("SelectProfile"));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n            ");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "link");
        builder.AddAttribute(22, CssScope);
        builder.OpenComponent<LinkButton>(23);
        // Null and 0 both fail this comparison, so the Edit link is hidden when nothing is chosen
        // and when the credit account is chosen.
        builder.AddComponentParameter(24, "Visible", PaymentProfileId > 0);
        // The lambda reads PaymentProfileId when the link is clicked, not when it renders.
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, () => OpenEditPaymentProfileModal(PaymentProfileId.GetValueOrDefault())));
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, this.Localize("Edit"))));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCreateButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(35);
        builder.AddComponentParameter(36, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, () => OpenEditPaymentProfileModal(0)));
        builder.AddComponentParameter(38, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(39, "ChildContent", (RenderFragment)(content => content.AddContent(40, this.Localize("Create"))));
        builder.CloseComponent();
    }
}
