/*
 * Shows a public page for approving or denying a consent request reached through a link code. On
 * initialization it fetches the request by link, then renders a spinner, an invalid-link card or
 * the request details. While the status is 1 (pending) and no result message exists, it shows a
 * comment box and Approve/Deny buttons, and both buttons lead to Decide. Decide sends the decision
 * with the comment and stores a localized result message. Rendering depends only on the fields
 * _loading, _model, _resultMessage and _isBusy, which the lifecycle method and Decide set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public class ConsentApprovalView : ComponentBase
{
    [Inject] protected IAzureConsentApprovalsPublicController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Null both before the fetch returns and after it fails; _loading tells those two cases apart
    /// during rendering.
    /// </summary>
    private AzureConsentApprovalUi? _model;
    /// <summary>
    /// Stops Decide from running twice at once and drives the disabled attribute on both buttons.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Text from the comment textarea; it stays null if the user never edits it, and null is then
    /// what gets sent.
    /// </summary>
    private string? _comment;
    /// <summary>
    /// Once non-null, it replaces the comment box and buttons in the rendered output, whether it
    /// holds a success message or exception text.
    /// </summary>
    private string? _resultMessage;
    /// <summary>
    /// Starts true so a first render that happens before the fetch completes shows the spinner
    /// rather than the invalid-link card.
    /// </summary>
    private bool _loading = true;

    [Parameter]
    public string Link { get; set; } = string.Empty;

    /// <summary>
    /// Status 1 is pending, matching StatusLabel below; a null model gives false.
    /// </summary>
    private bool IsPending => _model?.Status == 1;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _model = await Controller.GetByLink(Link);
        }
        catch
        {
            _model = null;
        }
        finally
        {
            // Cleared in finally so the spinner goes away whether the lookup succeeded or threw.
            _loading = false;
        }
    }

    private Task Approve() => Decide(true);

    private Task Deny() => Decide(false);

    private async Task Decide(bool approve)
    {
        // A second click that arrives while a decision is in flight returns at once, so the
        // request is sent only once; the disabled buttons cover the same case in the UI.
        if (_isBusy)
            return;

        try
        {
            _isBusy = true;

            // The await using disposes the spinner when the try block ends, before finally runs,
            // including when DecideByLink throws.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            var status = await Controller.DecideByLink(Link, approve, _comment);
            // The value returned by DecideByLink becomes the format argument of the localized
            // message, and the message key depends on which button was pressed.
            _resultMessage = LocalizationHelper.LocalizeFormat<ConsentApprovalView>(
                this,
                approve ? "Result_Approved" : "Result_Denied",
                status);
        }
        catch (Exception ex)
        {
            // The exception text is shown to the user in place of the buttons.
            _resultMessage = ex.Message;
        }
        finally
        {
            _isBusy = false;
        }
    }

    /// <summary>
    /// Maps status codes to localized labels for the already-decided message; a code not listed,
    /// for example 7, is shown as the plain text "7".
    /// </summary>
    private string StatusLabel(int status) => status switch
    {
        1 => LocalizationHelper.Localize<ConsentApprovalView>(this, "Status_Pending"),
        2 => LocalizationHelper.Localize<ConsentApprovalView>(this, "Status_Approved"),
        3 => LocalizationHelper.Localize<ConsentApprovalView>(this, "Status_Declined"),
        4 => LocalizationHelper.Localize<ConsentApprovalView>(this, "Status_Expired"),
        _ => status.ToString()
    };

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position, as Blazor's diffing
    /// requires; each branch uses its own range, so switching between loading, invalid and detail
    /// output is diffed as different content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        if (_loading)
        {
            builder.OpenComponent<Spinner>(1);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_model == null)
        {
            builder.AddMarkupContent(3, "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">&nbsp;</h2></div>\r\n        ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card p-4 rounded-plus bg-faded");
            builder.AddMarkupContent(8, "<h1 class=\"text-center mt-5\"><i class=\"fal fa-times-circle fa-2x\" style=\"color: #ff8040;\"></i></h1>\r\n                ");
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "text-center mt-2 mb-5 paragraph-style");
            builder.AddContent(11, LocalizationHelper.Localize<ConsentApprovalView>(this, "LinkInvalid"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(12, "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">&nbsp;</h2></div>\r\n        ");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card p-4 rounded-plus bg-faded");

            builder.OpenElement(17, "h1");
            builder.AddAttribute(18, "class", "text-center mt-3 display-5");
            builder.AddContent(19, LocalizationHelper.Localize<ConsentApprovalView>(this, "Title"));
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n                ");

            builder.OpenElement(21, "p");
            builder.AddAttribute(22, "class", "text-center");
            builder.AddContent(23, LocalizationHelper.LocalizeFormat<ConsentApprovalView>(this, "Intro", _model.CustomerName));
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n\r\n                ");

            builder.OpenElement(25, "table");
            builder.AddAttribute(26, "class", "table table-sm");
            builder.OpenElement(27, "tbody");

            builder.OpenElement(28, "tr");
            builder.OpenElement(29, "th");
            builder.AddAttribute(30, "style", "width: 35%;");
            builder.AddContent(31, LocalizationHelper.Localize<ConsentApprovalView>(this, "Application"));
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                            ");
            builder.OpenElement(33, "td");
            builder.AddContent(34, _model.DisplayName);
            builder.AddContent(35, " (");
            builder.AddContent(36, _model.AppId);
            builder.AddContent(37, ")");
            builder.CloseElement();
            builder.CloseElement();

            // The requester row is left out when RequestingUser is null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(_model.RequestingUser))
            {
                builder.OpenElement(38, "tr");
                builder.OpenElement(39, "th");
                builder.AddContent(40, LocalizationHelper.Localize<ConsentApprovalView>(this, "RequestedBy"));
                builder.CloseElement();
                builder.AddMarkupContent(41, "\r\n                                ");
                builder.OpenElement(42, "td");
                builder.AddContent(43, _model.RequestingUser);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(44, "tr");
            builder.OpenElement(45, "th");
            builder.AddContent(46, LocalizationHelper.Localize<ConsentApprovalView>(this, "RequestedPermissions"));
            builder.CloseElement();
            builder.AddMarkupContent(47, "\r\n                            ");
            builder.OpenElement(48, "td");
            // A pre element with pre-wrap keeps the line breaks in the permission text while still
            // wrapping long lines inside the cell.
            builder.OpenElement(49, "pre");
            builder.AddAttribute(50, "style", "white-space: pre-wrap; margin: 0;");
            builder.AddContent(51, _model.RequestedPermissions);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // The result message takes precedence over the pending check, so after a decision the
            // form is not shown again even though _model still holds the earlier status.
            if (_resultMessage != null)
            {
                builder.OpenElement(52, "p");
                builder.AddAttribute(53, "class", "text-center mt-4 paragraph-style");
                builder.AddContent(54, _resultMessage);
                builder.CloseElement();
            }
            else if (IsPending)
            {
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "form-group mt-3");
                builder.OpenElement(57, "label");
                builder.AddContent(58, LocalizationHelper.Localize<ConsentApprovalView>(this, "Comment"));
                builder.CloseElement();
                builder.AddMarkupContent(59, "\r\n                        ");
                builder.OpenElement(60, "textarea");
                builder.AddAttribute(61, "class", "form-control");
                builder.AddAttribute(62, "rows", "3");
                // Two-way binding: BindConverter formats the current comment into value, the
                // onchange binder writes the edited text back into _comment, and
                // SetUpdatesAttributeName marks value as updated by that event; _comment changes
                // when the textarea fires change, not on every keystroke.
                builder.AddAttribute(63, "value", BindConverter.FormatValue(_comment));
                builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, value => _comment = value, _comment));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(65, "\r\n                    ");

                builder.OpenElement(66, "div");
                builder.AddAttribute(67, "class", "d-flex justify-content-center mt-3");
                builder.AddAttribute(68, "style", "gap: 1rem;");

                builder.OpenElement(69, "button");
                builder.AddAttribute(70, "type", "button");
                builder.AddAttribute(71, "class", "btn btn-success");
                // When _isBusy is false, Blazor leaves the disabled attribute out entirely; when
                // it is true, the button renders disabled.
                builder.AddAttribute(72, "disabled", _isBusy);
                builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Approve));
                builder.AddContent(74, LocalizationHelper.Localize<ConsentApprovalView>(this, "Approve"));
                builder.CloseElement();
                builder.AddMarkupContent(75, "\r\n                        ");

                builder.OpenElement(76, "button");
                builder.AddAttribute(77, "type", "button");
                builder.AddAttribute(78, "class", "btn btn-danger");
                builder.AddAttribute(79, "disabled", _isBusy);
                builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Deny));
                builder.AddContent(81, LocalizationHelper.Localize<ConsentApprovalView>(this, "Deny"));
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                // Reached for any non-pending status when no result message exists; the status
                // text comes from StatusLabel.
                builder.OpenElement(82, "p");
                builder.AddAttribute(83, "class", "text-center mt-4 paragraph-style");
                builder.AddContent(84, LocalizationHelper.LocalizeFormat<ConsentApprovalView>(this, "AlreadyDecided", StatusLabel(_model.Status)));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
