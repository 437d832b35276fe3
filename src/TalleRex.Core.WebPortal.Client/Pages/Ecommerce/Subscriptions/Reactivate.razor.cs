/*
 * Builds the reactivation page's UI by hand on a render tree. Everything sits inside a container
 * that requires write access. A spinner shows until the model exists, and then an EditForm whose
 * valid submit runs ReactivateSubscription. The form shows a read-only cancellation time, the
 * billing date, the term, the quantity (child subscriptions only), the surcharge (only when
 * non-zero), a read-only price and the payment profile (standalone only), followed by a button
 * panel. Editable inputs write into _model through callbacks that re-run the surcharge or price
 * refresh. The sequence numbers are fixed per call site because Blazor's diffing matches frames by
 * them; they must stay stable across branches.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

public partial class Reactivate
{
    /// <summary>
    /// The page body is passed as the container's ChildContent, so it renders inside the
    /// container's header and access check.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Ecommerce_SubscriptionsReactivate);
        builder.AddComponentParameter(2, "Access", AuthAccessType.Write);
        builder.AddComponentParameter(3, "Class", "redesigned header-border-bottom");
        builder.AddComponentParameter(4, "BodyClass", "panel-content responsive-container");
        builder.AddAttribute(5, "ChildContent", new RenderFragment(BuildPageContent));
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // The wrapper div is always emitted, so the spinner and the form swap inside the same
        // element.
        builder.OpenElement(6, "div");

        // _model is assigned near the end of OnInitializedAsync, so its null state marks the
        // loading phase.
        if (_model != null)
        {
            builder.OpenComponent<EditForm>(8);
            // Ties the form's disabled state to _isUpdating so nothing can be edited during the
            // server call.
            builder.AddComponentParameter(9, "disabled", _isUpdating);
            builder.AddComponentParameter(10, "Model", _model);
            // ReactivateSubscription validates again through _form before confirming.
            builder.AddComponentParameter(11, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, ReactivateSubscription));
            builder.AddAttribute(12, "ChildContent", new RenderFragment<EditContext>(BuildFormContent));
            // Sets _form once the component exists; ReactivateSubscription relies on it.
            builder.AddComponentReferenceCapture(77, value => _form = (EditForm)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Spinner>(78);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private RenderFragment BuildFormContent(EditContext context) => builder =>
    {
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "horizontal-form mb-4");

        builder.OpenComponent<EditorWithLabel>(16);
        // The cancellation field is disabled; its ValueChanged only updates the local display
        // string.
        builder.AddComponentParameter(17, "Label", LocalizationHelper.Localize<Reactivate>(this, "CancelledAt"));
        builder.AddAttribute(18, "ChildContent", new RenderFragment(editorBuilder =>
        {
            editorBuilder.OpenComponent<TextInput<string>>(19);
            editorBuilder.AddComponentParameter(20, "Disabled", true);
            editorBuilder.AddComponentParameter(21, "Value", _cancelledAt);
            editorBuilder.AddComponentParameter(22, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _cancelledAt = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The For expression binds the labelled editor to the model's NextBillingAt property.
        Expression<Func<DateTime>> nextBillingAt = () => _model!.NextBillingAt;
        builder.OpenComponent<EditorWithLabelFor<DateTime>>(24);
        builder.AddComponentParameter(25, "For", nextBillingAt);
        builder.AddComponentParameter(26, "ChildContent", new RenderFragment(editorBuilder =>
        {
            editorBuilder.OpenComponent<DateInput>(27);
            // Locked for a child subscription with shared billing dates, because the date was
            // copied from the parent during initialization.
            editorBuilder.AddComponentParameter(28, "Disabled", ParentId > 0 && _isSameBillingDates);
            editorBuilder.AddComponentParameter(29, "Value", _model!.NextBillingAt);
            // Changes go through OnBillingDateChanged, which falls back to now on a cleared date
            // and recomputes the surcharge.
            editorBuilder.AddComponentParameter(30, "ValueChanged",
                EventCallback.Factory.Create<DateTime?>(this, OnBillingDateChanged));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        Expression<Func<int>> priceId = () => _model!.PriceId;
        builder.OpenComponent<EditorWithLabelFor<int>>(32);
        builder.AddComponentParameter(33, "For", priceId);
        builder.AddComponentParameter(34, "ChildContent", new RenderFragment(editorBuilder =>
        {
            // Items come from InitializeTerms; a selection runs OnTermChanged, which updates
            // PriceId and refreshes both the surcharge and the price.
            editorBuilder.OpenComponent<SelectInput<int>>(35);
            editorBuilder.AddComponentParameter(36, "Value", _model!.PriceId);
            editorBuilder.AddComponentParameter(37, "ValueChanged",
                EventCallback.Factory.Create<int>(this, OnTermChanged));
            editorBuilder.AddComponentParameter(38, "Items", _terms);
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The quantity is shown only for child subscriptions, matching the initialization that
        // leaves Quantity null for standalone ones.
        if (ParentId > 0)
        {
            Expression<Func<int?>> quantity = () => _model!.Quantity;
            builder.OpenComponent<EditorWithLabelFor<int?>>(39);
            builder.AddComponentParameter(40, "For", quantity);
            builder.AddComponentParameter(41, "ChildContent", new RenderFragment(editorBuilder =>
            {
                editorBuilder.OpenComponent<TextInput<int?>>(42);
                editorBuilder.AddComponentParameter(43, "Value", _model!.Quantity);
                editorBuilder.AddComponentParameter(44, "ValueChanged",
                    EventCallback.Factory.Create<int?>(this, async value =>
                    {
                        // A quantity change refreshes the price only; the surcharge is not
                        // recomputed.
                        _model!.Quantity = value;
                        await RefreshPrice();
                    }));
                editorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Hidden while the surcharge is zero, including when no term is selected.
        if (_surcharge != 0)
        {
            builder.OpenComponent<EditorWithLabel>(45);
            builder.AddComponentParameter(46, "Label", LocalizationHelper.Localize<Reactivate>(this, "Surcharge"));
            builder.AddAttribute(47, "ChildContent", new RenderFragment(editorBuilder =>
            {
                editorBuilder.OpenComponent<TextInput<decimal>>(48);
                editorBuilder.AddComponentParameter(49, "Disabled", true);
                // Red styling sets the surcharge apart from the price.
                editorBuilder.AddComponentParameter(50, "Class", "color-red");
                editorBuilder.AddComponentParameter(51, "Value", _surcharge);
                editorBuilder.AddComponentParameter(52, "ValueChanged",
                    EventCallback.Factory.Create<decimal>(this, value => _surcharge = value));
                editorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<EditorWithLabel>(53);
        builder.AddComponentParameter(54, "Label", LocalizationHelper.Localize<Reactivate>(this, "Price"));
        builder.AddAttribute(55, "ChildContent", new RenderFragment(editorBuilder =>
        {
            editorBuilder.OpenComponent<TextInput<decimal>>(56);
            editorBuilder.AddComponentParameter(57, "Disabled", true);
            // Shows the price for the selected term and quantity. It is recalculated when the term
            // or quantity changes.
            editorBuilder.AddComponentParameter(58, "Value", _price);
            // The price field is disabled, so this callback only mirrors the value back into the
            // field.
            editorBuilder.AddComponentParameter(59, "ValueChanged",
                EventCallback.Factory.Create<decimal>(this, value => _price = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The payment profile applies only to standalone subscriptions.
        if (ParentId == 0)
        {
            Expression<Func<int?>> paymentProfileId = () => _model!.PaymentProfileId;
            builder.OpenComponent<EditorWithLabelFor<int?>>(60);
            builder.AddComponentParameter(61, "For", paymentProfileId);
            builder.AddComponentParameter(62, "ChildContent", new RenderFragment(editorBuilder =>
            {
                editorBuilder.OpenComponent<SelectInput<int?>>(63);
                editorBuilder.AddComponentParameter(64, "Items", _paymentProfiles);
                // The placeholder stands for a null PaymentProfileId.
                editorBuilder.AddComponentParameter(65, "Placeholder",
                    LocalizationHelper.Localize<Reactivate>(this, "SelectProfile"));
                editorBuilder.AddComponentParameter(66, "Value", _model!.PaymentProfileId);
                editorBuilder.AddComponentParameter(67, "ValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => _model!.PaymentProfileId = value));
                editorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();

        // IsSaveLoading follows _isUpdating. Cancel-and-exit goes back through
        // RedirectToSubscription without saving.
        builder.OpenComponent<SubmitButtonsPanel>(69);
        builder.AddComponentParameter(70, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(71, "ShowSaveButton", true);
        builder.AddComponentParameter(72, "ClearContainerStyle", true);
        builder.AddComponentParameter(73, "IsSaveLoading", _isUpdating);
        builder.AddComponentParameter(74, "OnCancelAndExitClick",
            EventCallback.Factory.Create(this, RedirectToSubscription));
        builder.AddComponentParameter(75, "CancelAndExitButtonText",
            LocalizationHelper.Localize<Reactivate>(this, "BackToSubscription"));
        builder.AddComponentParameter(76, "SaveButtonText", LocalizationHelper.Localize<Reactivate>(this, "Reactivate"));
        builder.CloseComponent();
    };
}
