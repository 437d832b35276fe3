/*
 * A Blazor component that loads a customer agreement model for one organization item and package
 * and renders it by hand. While the model is null it shows only a spinner. Once loaded, it shows
 * an email field with a send button and/or the accepted agreement's details with a reset button,
 * depending on the model's flags. The send and reset handlers pass the current model to the
 * controller and replace Model with whatever comes back. Each handler raises a busy flag that
 * drives its button's loading and disabled state, and any controller error becomes a toast that
 * leaves Model unchanged.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

/// <summary>
/// Builds its UI in BuildRenderTree instead of markup, so the sequence numbers below are fixed
/// literals that let Blazor's diff match each node across renders.
/// </summary>
public class CustomerAgreement : ComponentBase
{
    /// <summary>
    /// Passed to every controller call together with PackageId, though the argument order differs:
    /// BindCustomerAgreement takes (OrgItemId, PackageId, Model), while the send and reset calls
    /// take (OrgItemId, Model, PackageId).
    /// </summary>
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private ICustomerAgreementController CustomerAgreementController { get; set; } = null!;
    /// <summary>
    /// Looks up every visible label, button caption and toast message by key.
    /// </summary>
    [Inject] private IStringLocalizer<CustomerAgreement> L { get; set; } = null!;

    /// <summary>
    /// Stays null until the first load succeeds, and null selects the spinner branch of the render
    /// tree.
    /// </summary>
    private CustomerAgreementModel? Model { get; set; }

    /// <summary>
    /// True while a send request is in flight; it feeds both IsLoading and Disabled of the send
    /// button.
    /// </summary>
    private bool                    _sendingCustomerAgreement;
    private bool                    _resetCustomerAgreement;

    /// <summary>
    /// Turns null, empty or whitespace-only text into an em dash, so an unset agreement field still
    /// shows a placeholder; for example "  " becomes "—", and a non-empty value shows its ToString
    /// text.
    /// </summary>
    private static string ValueOrDash(object? value)
        => string.IsNullOrWhiteSpace((value?.ToString())) ? "—" : value!.ToString()!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            // The send form appears when either flag is set, and it does not exclude the accepted
            // section below, so both can render together.
            if (Model.SendAgreementVisible || Model.AgreementOverdue)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "azs-field azs-field--half");
                builder.OpenComponent<EditorWithLabelFor<string>>(2);
                // The property is passed as an expression rather than a value, so the wrapper
                // component receives a reference to EmailForSendCustomerAgreement itself and not a
                // copy of its text.
                builder.AddComponentParameter(3, "For", (Expression<Func<string>>)(() => Model!.EmailForSendCustomerAgreement));
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<TrailingIconWrapper>(5);
                    editorBuilder.AddComponentParameter(6, "IconClass", "brilalin-mailbox");
                    editorBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(wrapperBuilder =>
                    {
                        wrapperBuilder.OpenComponent<TextInput<string>>(8);
                        wrapperBuilder.AddComponentParameter(9, "Value", Model!.EmailForSendCustomerAgreement);
                        // Typed text is written straight into the model, so the send handler
                        // submits whatever the user last entered without any separate form state.
                        wrapperBuilder.AddComponentParameter(10, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, (string value) => Model!.EmailForSendCustomerAgreement = value));
                        wrapperBuilder.CloseComponent();
                    }));
                    editorBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                // This whitespace markup only mirrors template formatting between the two blocks.
                builder.AddMarkupContent(11, "\r\n        ");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "azs-actions azs-actions--start");
                builder.OpenComponent<Button>(14);
                builder.AddComponentParameter(15, "Type", ButtonType.Button);
                builder.AddComponentParameter(16, "Style", ButtonStyle.Info);
                builder.AddComponentParameter(17, "IconClass", "brilalin-mailbox");
                builder.AddComponentParameter(18, "IsLoading", _sendingCustomerAgreement);
                // Using the same flag for Disabled blocks a second click while the first send is
                // still awaiting the controller.
                builder.AddComponentParameter(19, "Disabled", _sendingCustomerAgreement);
                // An EventCallback bound to this component makes Blazor re-render it when the
                // handler yields at an await and again when it completes, so the busy flag becomes
                // visible without an explicit StateHasChanged.
                builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, SendCustomerAgreement));
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(22, L["SendCustomerAgreement"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Read-only summary of the accepted agreement, with each value passed through
            // ValueOrDash.
            if (Model.CustomerAgreementAccepted)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "azs-subsection");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "azs-subsection-header");
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "azs-subheading");
                builder.AddContent(29, L["CustomerAgreementAccepted"]);
                builder.CloseElement();
                builder.AddMarkupContent(30, "\r\n                ");
                builder.OpenElement(31, "span");
                builder.AddAttribute(32, "class", "azs-status azs-status--active");
                builder.AddMarkupContent(33, "<i class=\"brilalin-check\" aria-hidden=\"true\"></i>\r\n                    ");
                builder.AddContent(34, L["CustomerAgreementAcceptedBadge"]);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(35, "\r\n\r\n            ");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "azs-info-grid");

                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "azs-info-item");
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "azs-info-label");
                builder.AddContent(42, L["AgreementDate"]);
                builder.CloseElement();
                builder.AddMarkupContent(43, "\r\n                    ");
                builder.OpenElement(44, "span");
                builder.AddAttribute(45, "class", "azs-info-value");
                // The date is shown using its ToString text, so its format depends on that type
                // and the current culture.
                builder.AddContent(46, ValueOrDash(Model.CustomerAgreementDate));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(47, "\r\n                ");

                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "azs-info-item");
                builder.OpenElement(50, "span");
                builder.AddAttribute(51, "class", "azs-info-label");
                builder.AddContent(52, L["AgreementName"]);
                builder.CloseElement();
                builder.AddMarkupContent(53, "\r\n                    ");
                builder.OpenElement(54, "span");
                builder.AddAttribute(55, "class", "azs-info-value");
                builder.AddContent(56, ValueOrDash(Model.CustomerAgreementDisplayName));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(57, "\r\n                ");

                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "azs-info-item");
                builder.OpenElement(60, "span");
                builder.AddAttribute(61, "class", "azs-info-label");
                builder.AddContent(62, L["AgreementEmail"]);
                builder.CloseElement();
                builder.AddMarkupContent(63, "\r\n                    ");
                builder.OpenElement(64, "span");
                builder.AddAttribute(65, "class", "azs-info-value");
                builder.AddContent(66, ValueOrDash(Model.CustomerAgreementEmail));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(67, "\r\n                ");

                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "azs-info-item");
                builder.OpenElement(70, "span");
                builder.AddAttribute(71, "class", "azs-info-label");
                builder.AddContent(72, L["AgreementPhone"]);
                builder.CloseElement();
                builder.AddMarkupContent(73, "\r\n                    ");
                builder.OpenElement(74, "span");
                builder.AddAttribute(75, "class", "azs-info-value");
                builder.AddContent(76, ValueOrDash(Model.CustomerAgreementPhone));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(77, "\r\n                ");

                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "azs-info-item");
                builder.OpenElement(80, "span");
                builder.AddAttribute(81, "class", "azs-info-label");
                builder.AddContent(82, L["AgreementIp"]);
                builder.CloseElement();
                builder.AddMarkupContent(83, "\r\n                    ");
                builder.OpenElement(84, "span");
                builder.AddAttribute(85, "class", "azs-info-value");
                builder.AddContent(86, ValueOrDash(Model.CustomerAgreementIp));
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.AddMarkupContent(87, "\r\n\r\n            ");
                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "azs-actions azs-actions--start");
                builder.OpenComponent<Button>(90);
                builder.AddComponentParameter(91, "Type", ButtonType.Button);
                builder.AddComponentParameter(92, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(93, "IconClass", "brilalin-reset");
                builder.AddComponentParameter(94, "IsLoading", _resetCustomerAgreement);
                builder.AddComponentParameter(95, "Disabled", _resetCustomerAgreement);
                builder.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create(this, ResetCustomerAgreement));
                builder.AddAttribute(97, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(98, L["ResetCustomerAgreement"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else
        {
            // role status with polite aria-live lets screen readers announce the loading state
            // without interrupting.
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "azs-inline-loading");
            builder.AddAttribute(101, "role", "status");
            builder.AddAttribute(102, "aria-live", "polite");
            builder.OpenComponent<Spinner>(103);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Runs once per component instance. At this point Model is still null, so the controller
    /// receives null as the existing model.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            Model = await CustomerAgreementController.BindCustomerAgreement(OrgItemId, PackageId, Model);
        }
        catch (Exception ex)
        {
            // After a failed load Model stays null, so the spinner stays on screen and no actions
            // are offered.
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Only reachable from the send button, which is only rendered when Model is non-null, so the
    /// null-forgiving use of Model below holds.
    /// </summary>
    private async Task SendCustomerAgreement()
    {
        // No StateHasChanged is needed here, because the first await below yields and the event
        // callback re-renders with the flag already set.
        _sendingCustomerAgreement = true;
        try
        {

            Model = await CustomerAgreementController.SendCustomerAgreement(OrgItemId, Model!, PackageId);
            // The success toast appears only when the controller call returned without throwing.
            await Js.ToastSuccess(L["SendCustomerAgreementSuccess"]);
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Clearing the flag in finally re-enables the button on both success and failure; the
            // callback's re-render on completion shows this change.
            _sendingCustomerAgreement = false;
        }
    }

    private async Task ResetCustomerAgreement()
    {
        // Asks the user first. If they decline, nothing changes and no request is sent.
        var confirmed = await Js.Confirm(L["ResetCustomerAgreementConfirm"], "brilalin-reset");

        if (confirmed)
        {
            _resetCustomerAgreement = true;
            // Needed because the callback's automatic re-render already happened while Confirm was
            // awaited, before the flag was set. Without it, the reset button would not show as
            // loading during the controller call.
            StateHasChanged();
            try
            {
                var _model = await CustomerAgreementController.ResetCustomerAgreement(OrgItemId, Model!, PackageId);
                // The returned model replaces the old one wholesale, so its flags decide which
                // sections the next render shows.
                Model = _model;

                await Js.ToastSuccess(L["ResetCustomerAgreementSuccess"]);
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Reset in finally for the same reason as the send flag, so a failed reset does
                // not leave the button disabled.
                _resetCustomerAgreement = false;
            }
        }

    }

}
