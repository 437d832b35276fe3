/*
 * Wraps a signature dropdown with a button that opens a modal preview of the chosen signature. The
 * selected id flows both ways: the dropdown's SelectedValueChanged writes CurrentSignatureId,
 * which stores it in SignatureId and raises SignatureIdChanged so a parent can bind it. Signature
 * content is fetched at initialization and again on each click of the show button. The dialog body
 * reads the fetched signature, the loading flag and the chosen tab from fields, so a fetch and a
 * re-render must finish before the dialog shows current content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Signature;

public class SignatureSelectorWithPreview : ComponentBase
{
    [Parameter]
    public int? SignatureId { get; set; }

    [Parameter]
    public EventCallback<int?> SignatureIdChanged { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int? AccountId { get; set; }

    [Parameter]
    public bool AddUseOrgDefault { get; set; }

    [Parameter]
    public bool UseOrgDefaultForReply { get; set; }

    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; }

    /// <summary>
    /// The setter raises SignatureIdChanged only when the value differs, so assigning 5 when the id
    /// is already 5 does not notify the parent.
    /// </summary>
    protected int? CurrentSignatureId
    {
        get => SignatureId;
        set
        {
            if (SignatureId != value)
            {
                SignatureId = value;
                SignatureIdChanged.InvokeAsync(value);
            }
        }
    }

    /// <summary>
    /// Set by the component reference capture during rendering and null until the dialog has
    /// rendered once, which is why ShowSignature checks it before opening.
    /// </summary>
    private ModalDialog _dialogRef;
    private EmailSignatureUi _signature;
    private bool _isLoading;
    /// <summary>
    /// Holds the tab shown in the preview. It starts as Html, and ShowSignature resets it to Html
    /// each time the dialog opens.
    /// </summary>
    private MailFormatUi _contentType = MailFormatUi.Html;

    protected override async Task OnInitializedAsync()
    {
        await DownloadSignature();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Fetches only for a positive id, so null, 0 or a negative id leave _signature as it was. With
    /// an AccountId it asks for the account-specific content using OrgItemId and the account;
    /// otherwise it looks the signature up by id alone.
    /// </summary>
    private async Task DownloadSignature()
    {
        _isLoading = true;

        if (CurrentSignatureId is > 0)
        {
            _signature = AccountId.HasValue
                ? await SignatureController.GetEmailSignatureContentById(OrgItemId, AccountId.Value, CurrentSignatureId.Value)
                : await SignatureController.GetEmailSignatureById(CurrentSignatureId.Value);
        }

        _isLoading = false;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Fetches again before opening so the dialog shows the signature selected now, not the one
    /// loaded at startup. It then re-renders so the preview body is rebuilt before OpenDialog is
    /// called.
    /// </summary>
    private async Task ShowSignature()
    {
        _contentType = MailFormatUi.Html;
        await DownloadSignature();
        StateHasChanged();

        if (_dialogRef != null)
        {
            await _dialogRef.OpenDialog();
        }
    }

    /// <summary>
    /// Sequence numbers are fixed constants so Blazor's diffing can match frames across renders.
    /// They need not follow source order; the reference capture, for example, uses 61.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "signature-selector-row");
        builder.AddAttribute(2, "b-4gwg99ekvv");

        // The dropdown is single-select, has a None entry and no clear button. Its selection is
        // read from CurrentSignatureId and written back to it.
        builder.OpenComponent<MailboxSignatureSelector>(3);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "SelectFirstByDefault", true);
        builder.AddComponentParameter(6, "AccountId", AccountId);
        builder.AddComponentParameter(7, "AddNone", true);
        builder.AddComponentParameter(8, "AllowClear", false);
        builder.AddComponentParameter(9, "Multiple", false);
        builder.AddComponentParameter(10, "AddUseOrgDefault", AddUseOrgDefault);
        builder.AddComponentParameter(11, "UseOrgDefaultForReply", UseOrgDefaultForReply);
        builder.AddComponentParameter(12, "SelectedValue", CurrentSignatureId);
        builder.AddComponentParameter(13, "SelectedValueChanged",
            EventCallback.Factory.Create<int?>(this, value => CurrentSignatureId = value));
        builder.CloseComponent();

        // The show button appears only for a positive id, the same condition DownloadSignature
        // uses to fetch, so a click has an id to load.
        if (SignatureId is > 0)
        {
            builder.OpenComponent<LinkButton>(14);
            builder.AddComponentParameter(15, "Class", "signature-show-btn");
            builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ShowSignature)));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
                content.AddContent(18, LocalizationHelper.Localize<SignatureSelectorWithPreview>(this, "ShowSignature"))));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n\r\n");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "signature-preview-dialog");
        builder.AddAttribute(22, "b-4gwg99ekvv");

        // The dialog has only OK and close buttons. Its body is produced by BuildPreviewContent
        // each time this component renders.
        builder.OpenComponent<ModalDialog>(23);
        builder.AddComponentParameter(24, "Title", LocalizationHelper.Localize<SignatureSelectorWithPreview>(this, "Title"));
        builder.AddComponentParameter(25, "Width", "840px");
        builder.AddComponentParameter(26, "Centered", true);
        builder.AddComponentParameter(27, "ShowOkButton", true);
        builder.AddComponentParameter(28, "ShowCancelButton", false);
        builder.AddComponentParameter(29, "ShowCloseButton", true);
        builder.AddComponentParameter(30, "OkButtonCaption", LocalizationHelper.Localize<SignatureSelectorWithPreview>(this, "Ok"));
        builder.AddComponentParameter(31, "FooterClass", "signature-preview-footer");
        builder.AddAttribute(32, "ChildContent", (RenderFragment)BuildPreviewContent);
        builder.AddComponentReferenceCapture(61, value => _dialogRef = (ModalDialog)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Shows a spinner while loading and nothing when no signature has been fetched. Otherwise it
    /// renders two tab buttons and the body for the active tab.
    /// </summary>
    private void BuildPreviewContent(RenderTreeBuilder content)
    {
        if (_isLoading)
        {
            content.OpenComponent<Spinner>(33);
            content.CloseComponent();
            return;
        }

        if (_signature == null)
        {
            return;
        }

        content.OpenElement(34, "div");
        content.AddAttribute(35, "class", "signature-preview-tabs");
        content.AddAttribute(36, "b-4gwg99ekvv");

        content.OpenElement(37, "button");
        content.AddAttribute(38, "type", "button");
        content.AddAttribute(39, "class", "signature-preview-tab " + (_contentType == MailFormatUi.PlainText ? "active" : ""));
        // Clicking a tab only sets _contentType. The event callback re-renders this component, and
        // that render switches the body below.
        content.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _contentType = MailFormatUi.PlainText));
        content.AddAttribute(41, "b-4gwg99ekvv");
        content.AddContent(42, LocalizationHelper.Localize<SignatureSelectorWithPreview>(this, "PlainText"));
        content.CloseElement();

        content.AddMarkupContent(43, "\r\n                ");

        content.OpenElement(44, "button");
        content.AddAttribute(45, "type", "button");
        content.AddAttribute(46, "class", "signature-preview-tab " + (_contentType == MailFormatUi.Html ? "active" : ""));
        content.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _contentType = MailFormatUi.Html));
        content.AddAttribute(48, "b-4gwg99ekvv");
        content.AddContent(49, LocalizationHelper.Localize<SignatureSelectorWithPreview>(this, "Html"));
        content.CloseElement();

        content.CloseElement();

        content.OpenElement(50, "div");
        content.AddAttribute(51, "class", "signature-preview-margins");
        content.AddAttribute(52, "b-4gwg99ekvv");

        if (_contentType == MailFormatUi.PlainText)
        {
            content.OpenElement(53, "pre");
            content.AddAttribute(54, "class", "signature-preview-plaintext");
            content.AddAttribute(55, "b-4gwg99ekvv");
            // Null plain text renders as empty content rather than failing.
            content.AddContent(56, _signature.Text ?? string.Empty);
            content.CloseElement();
        }
        else
        {
            content.OpenComponent<HtmlPreview>(57);
            // HTML is passed to HtmlPreview instead of being written as markup here, with the
            // preview sized to fit its content. A null value becomes an empty string.
            content.AddComponentParameter(58, "Html", _signature.Html ?? string.Empty);
            content.AddComponentParameter(59, "Class", "signature-preview-html");
            content.AddComponentParameter(60, "FitToContent", true);
            content.CloseComponent();
        }

        content.CloseElement();
    }
}
