/*
 * Shows a website's SSL certificate details and offers renew, export and delete actions for it.
 * While SSLCertificate is null a spinner is shown; otherwise a definition list and three action
 * buttons are rendered, and an export dialog is rendered either way. OnParametersSet parses the
 * certificate's distinguished name into its Organization, OrganizationUnit, Country, State and
 * City properties before rendering, and the details list shows each one only when it is non-empty.
 * Each action sets its own loading flag, which disables the other two buttons; renew and delete
 * raise OnSSLChanged so the parent can reload. For export, opening the dialog creates fresh export
 * settings, the dialog's form binds the password fields to them, and its OK button downloads a
 * .pfx file.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.CertificateInfo;

public class CertificateInfo : ComponentBase
{
    // ============================================================
    // Injected Dependencies
    // ============================================================
    [Inject] private CommonJS CommonJS { get; set; } = null!;
    /// <summary>
    /// Used for confirmation prompts and toasts through JsHelper and ErrorHelper, while CommonJS is
    /// used only to save the exported file.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<CertificateInfo> Loc { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    // ============================================================
    // Parameters
    // ============================================================
    [Parameter] public int WebsiteId { get; set; }
    [Parameter] public string? WebsiteName { get; set; }
    /// <summary>
    /// Null means the certificate has not arrived yet. The component writes the parsed name fields
    /// and, on delete, the Hostname back onto this object.
    /// </summary>
    [Parameter] public SslCertificateUi? SSLCertificate { get; set; } = null!;
    [Parameter] public SslTabsUi SelectedTab { get; set; }
    /// <summary>
    /// Raised with NewCertificate when renew is clicked for a certificate that is not from Let's
    /// Encrypt, so the parent can switch tabs.
    /// </summary>
    [Parameter] public EventCallback<SslTabsUi> SelectedTabChanged { get; set; }
    /// <summary>
    /// Raised after a successful renew or delete.
    /// </summary>
    [Parameter] public EventCallback OnSSLChanged { get; set; }

    // ============================================================
    // Component State
    // ============================================================
    private ModalDialog? _exportModal;
    /// <summary>
    /// Replaced each time the export dialog opens, so earlier password entries are dropped. The
    /// dialog body renders nothing while this is null.
    /// </summary>
    private SslCertificateExportSettings? _exportSettings;
    /// <summary>
    /// Each flag is true only while its action runs. The flag shows that button's spinner and
    /// disables the other two buttons, so only one action runs at a time.
    /// </summary>
    private bool _isRenewButtonLoading;
    private bool _isExportButtonLoading;
    private bool _isDeleteButtonLoading;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "website-ssl-certificate-info");

        builder.OpenElement(2, "h3");
        builder.AddContent(3, Loc["Title"].Value);
        builder.CloseElement();

        if (SSLCertificate is null)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "website-ssl-inner-loading");
            builder.AddAttribute(6, "role", "status");
            builder.AddAttribute(7, "aria-live", "polite");
            builder.OpenComponent<Spinner>(8);
            builder.AddComponentParameter(9, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(10, "dl");
            builder.AddAttribute(11, "class", "website-ssl-certificate-details");
            builder.AddContent(12, CertificateDetail(Loc["Domain"], SSLCertificate.Hostname));
            // SAN is stored comma-separated and gets a space after each comma for display, so
            // "a.com,b.com" shows as "a.com, b.com".
            builder.AddContent(13, CertificateDetail(Loc["SAN"], SSLCertificate.San?.Replace(",", ", ")));
            // TimeSpan.Days truncates toward zero, so 29 days and 23 hours left gives 29 and is
            // marked as expiring. An already expired date gives a negative count and is marked
            // too.
            builder.AddContent(14, CertificateDetail(Loc["ExpirationDate"], SSLCertificate.ExpiryDate.ToShortDateString(),
                (SSLCertificate.ExpiryDate - DateTime.Now).Days < 30));
            builder.AddContent(15, CertificateDetail(Loc["BitLength"], SSLCertificate.CsrLength.ToString()));
            // These optional fields come from GetDistinguishedNames. A field that is absent from
            // the name gives no row at all, not an empty one.
            if (!string.IsNullOrEmpty(SSLCertificate.Organization))
            {
                builder.AddContent(16, CertificateDetail(Loc["Organization"], SSLCertificate.Organization));
            }
            if (!string.IsNullOrEmpty(SSLCertificate.OrganizationUnit))
            {
                builder.AddContent(17, CertificateDetail(Loc["OrganizationUnit"], SSLCertificate.OrganizationUnit));
            }
            if (!string.IsNullOrEmpty(SSLCertificate.Country))
            {
                builder.AddContent(18, CertificateDetail(Loc["Country"], SSLCertificate.Country));
            }
            if (!string.IsNullOrEmpty(SSLCertificate.State))
            {
                builder.AddContent(19, CertificateDetail(Loc["State"], SSLCertificate.State));
            }
            if (!string.IsNullOrEmpty(SSLCertificate.City))
            {
                builder.AddContent(20, CertificateDetail(Loc["City"], SSLCertificate.City));
            }
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "website-ssl-certificate-actions");

            builder.OpenComponent<Button>(23);
            builder.AddComponentParameter(24, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, RenewCertificate));
            builder.AddComponentParameter(26, "IsLoading", _isRenewButtonLoading);
            builder.AddComponentParameter(27, "Disabled", _isDeleteButtonLoading || _isExportButtonLoading);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(caption => caption.AddContent(0, Loc["RenewCertificate"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Button>(29);
            builder.AddComponentParameter(30, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, OpenExportCertificateModal));
            builder.AddComponentParameter(32, "IsLoading", _isExportButtonLoading);
            builder.AddComponentParameter(33, "Disabled", _isRenewButtonLoading || _isDeleteButtonLoading);
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(caption => caption.AddContent(0, Loc["ExportCertificate"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<Button>(35);
            builder.AddComponentParameter(36, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, DeleteCertificate));
            builder.AddComponentParameter(38, "IsLoading", _isDeleteButtonLoading);
            builder.AddComponentParameter(39, "Disabled", _isRenewButtonLoading || _isExportButtonLoading);
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(caption => caption.AddContent(0, Loc["DeleteCertificate"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenComponent<ModalDialog>(41);
        builder.AddComponentParameter(42, "CloseOnBackdropClick", true);
        builder.AddComponentParameter(43, "Title", Loc["ExportModalTitle"].Value);
        builder.AddComponentParameter(44, "OkButtonCaption", Loc["ExportCertificate"].Value);
        builder.AddComponentParameter(45, "OnOkButtonClick", EventCallback.Factory.Create(this, ExportCertificate));
        // The dialog sits outside the section and is rendered even while the certificate is null,
        // so its reference is captured on the first render.
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(modalBuilder =>
        {
            // The lambdas below capture this local instead of the field, so they keep editing the
            // settings this render was built with even after the field is replaced.
            var exportSettings = _exportSettings;
            if (exportSettings is null) return;

            modalBuilder.OpenComponent<EditForm>(0);
            modalBuilder.AddComponentParameter(1, "Model", exportSettings);
            modalBuilder.AddAttribute(2, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<PasswordComponentFor>(0);
                formBuilder.AddComponentParameter(1, "PasswordPolicyType", PasswordPolicyType.Default);
                formBuilder.AddComponentParameter(2, "Password", exportSettings.CertPassword);
                formBuilder.AddComponentParameter(3, "PasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => exportSettings.CertPassword = value));
                formBuilder.AddComponentParameter(4, "PasswordExpression",
                    (Expression<Func<string>>)(() => exportSettings.CertPassword));
                formBuilder.AddComponentParameter(5, "ConfirmPassword", exportSettings.CertConfirmPassword);
                formBuilder.AddComponentParameter(6, "ConfirmPasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => exportSettings.CertConfirmPassword = value));
                formBuilder.AddComponentParameter(7, "ConfirmPasswordExpression",
                    (Expression<Func<string>>)(() => exportSettings.CertConfirmPassword));
                formBuilder.CloseComponent();
            }));
            modalBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(47, component => _exportModal = (ModalDialog)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs before each render that follows a parameter change, so the name fields are refreshed
    /// whenever a new certificate object arrives.
    /// </summary>
    protected override void OnParametersSet() => GetDistinguishedNames();

    /// <summary>
    /// When isDanger is false the class attribute is null and Blazor leaves it out. A null value
    /// renders as empty text. Sequence numbers here are local to this fragment.
    /// </summary>
    private RenderFragment CertificateDetail(string label, string? value, bool isDanger = false) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-ssl-certificate-detail");
        builder.OpenElement(2, "dt");
        builder.AddContent(3, label);
        builder.CloseElement();
        builder.OpenElement(4, "dd");
        builder.AddAttribute(5, "class", isDanger ? "website-ssl-certificate-expiring" : null);
        builder.AddContent(6, value ?? string.Empty);
        builder.CloseElement();
        builder.CloseElement();
    };

    private void GetDistinguishedNames()
    {
        // An empty string produces an empty lookup, so parsing needs no null check. The guard
        // after it still prevents writes when the certificate is null.
        ILookup<string, string> dictionary = DecodeDn(SSLCertificate?.DistinguishedName ?? string.Empty);

        if (SSLCertificate is null) return;

        // FirstOrDefault gives null when the field is absent, and takes the first entry if the name
        // holds the same key twice, such as two OU entries.
        SSLCertificate.Organization = dictionary["O"].FirstOrDefault();
        SSLCertificate.OrganizationUnit = dictionary["OU"].FirstOrDefault();
        SSLCertificate.Country = dictionary["C"].FirstOrDefault();
        // Only the key S is read for State. A name that writes the key as ST stores it under its
        // own key, which is not read here.
        SSLCertificate.State = dictionary["S"].FirstOrDefault();
        SSLCertificate.City = dictionary["L"].FirstOrDefault();
    }

    private async Task RenewCertificate()
    {
        try
        {
            // Only Let's Encrypt certificates are renewed in place. Any other certificate sends
            // the user to the new-certificate tab without calling the server.
            if (SSLCertificate is not null && SSLCertificate.IsLetsEncryptCertificate)
            {
                if (!await JsHelper.ConfirmYesNo(Js, Loc["RenewCertificateConfirm"]!)) return;

                _isRenewButtonLoading = true;
                // Rendering before the await makes the spinner and the disabled buttons appear
                // while the server call runs. The finally block clears the flag, and Blazor
                // re-renders when the handler's task completes.
                StateHasChanged();
                await WebsiteController.RenewLetsEncryptCertificate(SSLCertificate);
                // The parent is notified before the success toast, so an exception from its
                // handler skips the success toast and shows the error toast instead.
                await OnSSLChanged.InvokeAsync();
                await JsHelper.ToastSuccess(Js, Loc["RenewCertificateSuccess"]!);
            }
            else
            {
                await SelectedTabChanged.InvokeAsync(SslTabsUi.NewCertificate);
            }
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex, Loc["RenewCertificateError"]!);
        }
        finally
        {
            _isRenewButtonLoading = false;
        }
    }

    private async Task OpenExportCertificateModal()
    {
        // With no certificate, the settings carry WebsiteId 0 and a null serial number.
        _exportSettings = new SslCertificateExportSettings
        {
            WebsiteId = SSLCertificate?.SiteId ?? 0,
            CertSerialNumber = SSLCertificate?.SerialNumber
        };
        // The dialog reference is already set here, because the export button only exists after a
        // render, which also captures the dialog.
        await _exportModal!.OpenDialog();
    }

    private async Task ExportCertificate()
    {
        if (_exportSettings == null) return;

        try
        {
            _isExportButtonLoading = true;
            var fileContent = await WebsiteController.ExportCertificate(_exportSettings);
            // The file is named after the certificate hostname, falling back to "cert.pfx" when
            // the hostname is null.
            await CommonJS.SaveAs($"{SSLCertificate?.Hostname ?? "cert"}.pfx", fileContent);
        }
        catch (Exception ex)
        {
            // No localized message is passed here, unlike the renew and delete handlers.
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isExportButtonLoading = false;
        }
    }

    private async Task DeleteCertificate()
    {
        // This check runs before the confirmation, so no prompt appears when there is no
        // certificate.
        if (SSLCertificate is null) return;

        try
        {
            if (!await JsHelper.ConfirmYesNo(Js, Loc["DeleteCertificateConfirm"]!)) return;

            _isDeleteButtonLoading = true;
            StateHasChanged();
            // An empty hostname is filled from WebsiteName on the parameter object itself before
            // the object is sent for deletion.
            if (string.IsNullOrEmpty(SSLCertificate.Hostname))
            {
                SSLCertificate.Hostname = WebsiteName;
            }
            await WebsiteController.DeleteCertificate(WebsiteId, SSLCertificate);
            // Here the success toast comes before the parent is notified, which is the reverse of
            // the order in renew.
            await JsHelper.ToastSuccess(Js, Loc["DeleteCertificateSuccess"]!);
            await OnSSLChanged.InvokeAsync();
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex, Loc["DeleteCertificateError"]!);
        }
        finally
        {
            _isDeleteButtonLoading = false;
        }
    }

    private static ILookup<string, string> DecodeDn(string distinguishedName)
    {
        // Keys are one or two word characters. Values run up to the next comma. Example:
        // "CN=example.com, O=Acme Inc,
        // C=US" yields CN "example.com", O "Acme Inc" and C "US", because the comma ends each
        // value.
        var rx = new Regex(@"(\w{1,2})=([^,]+),*");

        // Matches are collected left to right, and ToLookup keeps duplicate keys in that order, so
        // FirstOrDefault in GetDistinguishedNames picks the leftmost entry. Keys compare
        // case-sensitively, so "o=" is not found under "O".
        return rx
            .Matches(distinguishedName)
            .Cast<Match>()
            .ToLookup(key => key.Groups[1].Value, value => value.Groups[2].Value);
    }
}
