/*
 * Code-behind for a Blazor form that builds a certificate signing request for a website, then
 * takes the issued certificate and installs it. OnInitializedAsync fills a working
 * SslCertificateUi from the website and any existing certificate, loads the site's domain
 * pointers, and builds the hostname dropdown, the SAN checkbox list and the key-length choices
 * from them. CertificateRequest sends the form to the website controller and keeps the returned id
 * and CSR in _newCertId and _csr. InstallCertificate and CancelRequest then act on that id.
 * _isButtonLoading is raised during each server call and cleared in finally.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.Shared;

public partial class GenerateCSR
{
    [Parameter] public WebsiteUi? Website { get; set; }

    [Parameter] public SslCertificateUi? ExistingSSLCertificate { get; set; }

    [Parameter] public SslTabsUi SelectedTab { get; set; }

    [Parameter] public EventCallback<SslTabsUi> SelectedTabChanged { get; set; }

    [Parameter] public EventCallback OnSSLInstalled { get; set; }

    /// <summary>
    /// When true, ExistingSSLCertificate is an unfinished request whose CSR and id are reused, not
    /// a certificate to renew.
    /// </summary>
    [Parameter] public bool IsPendingRequest { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = null!;

    [Inject] private IStringLocalizer<GenerateCSR> Loc { get; set; } = null!;

    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    [Inject] private IDomainController DomainController { get; set; } = null!;

    private SslCertificateUi? _newSSLCertificate;

    private bool _isButtonLoading;

    private DomainUi[]? _domainPointers;

    private List<DropdownSelectorItem<string>>? _certificateTypes;

    private List<DropdownSelectorItem<int>>? _bitLengths;

    private CheckBoxListItem<string>[]? _hostNamesCheckBoxList;

    private string[]? _selectedSans;

    private string? _csr;

    private string? _certificate;

    /// <summary>
    /// Server id of the pending request, where zero means none exists yet. It switches the button
    /// label to regenerate and gates installation.
    /// </summary>
    private int _newCertId;

    /// <summary>
    /// Order matters: InitSettings must set the hostname before the checkbox list excludes it, and
    /// the pointers must be loaded before the dropdown and checkbox list are built from them.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        InitSettings();

        await GetWebsitePointers();

        GetCertificateTypes();

        GetHostNamesCheckBoxList();

        GetBitLengths();
    }

    private void InitSettings()
    {
        // A new or renewal request starts with an empty CSR box; only a pending request shows its
        // stored CSR.
        _csr = IsPendingRequest ? ExistingSSLCertificate?.Csr : string.Empty;

        // Subject fields come from the existing certificate when there is one, so a renewal keeps
        // the same organization and location, and the key length defaults to 2048.
        _newSSLCertificate = new SslCertificateUi
        {
            Hostname = Website?.HostName,
            CsrLength = ExistingSSLCertificate?.CsrLength ?? 2048,
            Organization = ExistingSSLCertificate?.Organization ?? string.Empty,
            OrganizationUnit = ExistingSSLCertificate?.OrganizationUnit ?? string.Empty,
            Country = ExistingSSLCertificate?.Country ?? string.Empty,
            State = ExistingSSLCertificate?.State ?? string.Empty,
            City = ExistingSSLCertificate?.City ?? string.Empty,
            SiteId = Website?.Id ?? 0
        };

        // An existing certificate that is not pending is being renewed, so the new request points
        // back to it through PreviousId.
        if (ExistingSSLCertificate is not null && !IsPendingRequest)
        {
            _newSSLCertificate.PreviousId = ExistingSSLCertificate.Id;
            _newSSLCertificate.IsRenewal = true;
        }
        
        if (IsPendingRequest) _newCertId = ExistingSSLCertificate?.Id ?? 0;
    }

    private async Task GetWebsitePointers()
    {
        // A null result becomes an empty array, so the following steps still run and just see no
        // pointers.
        _domainPointers = await DomainController.GetWebSitePointers(Website?.Id ?? 0) ?? [];
    }

    private void GetCertificateTypes()
    {
        if (_domainPointers is null)
            return;

        var domainPointers = _domainPointers.ToList();

        // The site's own hostname is added when no pointer matches it, marked as not a pointer so
        // it also gets a wildcard entry.
        if (domainPointers.All(domain => domain.Name != Website?.HostName))
            domainPointers.Add(new DomainUi { Name = Website?.HostName, IsDomainPointer = false });

        // Every name is offered as is, followed by a "*." wildcard for each entry that is not a
        // domain pointer; pointer "a.com" plus hostname "b.com" gives "a.com", "b.com", "*.b.com".
        _certificateTypes = domainPointers
            .Select(domain => new DropdownSelectorItem<string>(domain.Name ?? string.Empty, domain.Name ?? string.Empty))
            .Concat(domainPointers.Where(domain => !domain.IsDomainPointer).Select(domain => new DropdownSelectorItem<string>("*." + domain.Name, "*." + domain.Name)))
            .ToList();
    }

    private void GetHostNamesCheckBoxList()
    {
        // SAN candidates are the site hostname plus all pointer names, with blanks dropped,
        // duplicates removed ignoring case, and the chosen hostname left out because it is already
        // the CN.
        _hostNamesCheckBoxList = new[] { Website?.HostName }
            .Concat((_domainPointers ?? []).Select(pointer => pointer.Name))
            .Where(name => !string.IsNullOrWhiteSpace(name))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Where(name => !string.Equals(name, _newSSLCertificate?.Hostname, StringComparison.OrdinalIgnoreCase))
            .Select(name => new CheckBoxListItem<string>
            {
                Value = name,
                Label = name
            })
            .ToArray();

        // Every candidate starts ticked, so each rebuild discards earlier unticked choices.
        _selectedSans = _hostNamesCheckBoxList.Select(name => name.Value ?? string.Empty).ToArray();
    }

    private void GetBitLengths()
    {
        _bitLengths =
        [
            new DropdownSelectorItem<int>(1024, "1024"),
            new DropdownSelectorItem<int>(2048, "2048"),
            new DropdownSelectorItem<int>(4096, "4096")
        ];
    }

    /// <summary>
    /// A pending request id gives the regenerate label; otherwise no existing certificate gives
    /// generate, and an existing one gives renewal.
    /// </summary>
    private string GetGenerateCSRButtonName() => _newCertId > 0 ? Loc["RegenerateCSR"] : ExistingSSLCertificate is null ? Loc["GenerateCSR"] : Loc["GenerateRenewalCSR"];

    private async Task CertificateRequest()
    {
        if (_newSSLCertificate is null)
            return;

        try
        {
            _isButtonLoading = true;

            // Regenerating asks first and deletes the old pending request before sending a new
            // one; declining returns with nothing changed, and finally still clears the loading
            // flag.
            if (_newCertId > 0)
            {
                if (!await JsHelper.ConfirmYesNo(Js, Loc["RegenerateCSRConfirm"]))
                    return;

                await WebsiteController.DeleteCertificateRequest(Website?.Id ?? 0, _newCertId);
                _newCertId = 0;
                _csr = string.Empty;
            }

            // Each of CN, O, OU, L, S and C is separated by a comma, a CRLF and indentation; an
            // empty field still appears, e.g. "O=,".
            _newSSLCertificate.DistinguishedName = $"CN={_newSSLCertificate.Hostname},\r\n                    " +
                                                   $"O={_newSSLCertificate.Organization},\r\n                    " +
                                                   $"OU={_newSSLCertificate.OrganizationUnit},\r\n                    " +
                                                   $"L={_newSSLCertificate.City},\r\n                    " +
                                                   $"S={_newSSLCertificate.State},\r\n                    " +
                                                   $"C={_newSSLCertificate.Country}";

            _newSSLCertificate.San = string.Join(',', _selectedSans ?? Array.Empty<string>());

            var csrResponse = await WebsiteController.CertificateRequest(_newSSLCertificate, _newSSLCertificate.SiteId);
            // An empty CSR counts as a failure, and no new id or CSR is stored.
            if (string.IsNullOrEmpty(csrResponse.Csr))
            {
                await JsHelper.ToastError(Js, Loc["GenerateCSRError"]);
                return;
            }

            _newCertId = csrResponse.Id;
            _csr = csrResponse.Csr;

            await JsHelper.ToastSuccess(Js, Loc["GenerateCSRSuccess"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["GenerateCSRError"]);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    private async Task InstallCertificate()
    {
        // Installing needs a generated request, meaning a nonzero id and a CSR, plus pasted
        // certificate text; a missing one shows a warning and makes no server call.
        if (_newCertId == 0 || string.IsNullOrEmpty(_csr))
        {
            await JsHelper.ToastWarning(Js, Loc["InstallCertificateWarning"]);
            return;
        }

        if (string.IsNullOrWhiteSpace(_certificate))
        {
            await JsHelper.ToastWarning(Js, Loc["CertificateIsEmpty"]);
            return;
        }
        
        try
        {
            _isButtonLoading = true;

            // The stored request is fetched again and only its Certificate is set, so the record
            // sent for installation matches the CSR.
            var sslCertificate = await WebsiteController.GetSslCertificateById(_newCertId);
            sslCertificate.Certificate = _certificate;

            await WebsiteController.InstallCertificate(sslCertificate, Website?.Id ?? 0);

            await JsHelper.ToastSuccess(Js, Loc["InstallCertificateSuccess"]);
            // Lets the parent react after a successful install.
            await OnSSLInstalled.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["InstallCertificateError"]);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    private async Task CancelRequest()
    {
        try
        {
            if (!await JsHelper.ConfirmYesNo(Js, Loc["CancelRequestConfirm"]))
                return;

            _isButtonLoading = true;

            await WebsiteController.DeleteCertificateRequest(Website?.Id ?? 0, _newCertId);

            // The parent is switched to the new-certificate tab when there was no prior
            // certificate, otherwise to the installed one, and OnSSLInstalled then notifies it.
            await SelectedTabChanged.InvokeAsync(ExistingSSLCertificate is null ? SslTabsUi.NewCertificate : SslTabsUi.InstalledCertificate);

            await OnSSLInstalled.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    /// <summary>
    /// Choosing another hostname rebuilds the SAN list so the new CN is excluded, the previous one
    /// becomes a candidate again, and all entries are ticked again.
    /// </summary>
    private void OnHostNameSelected(string hostName)
    {
        if (_newSSLCertificate is not null)
            _newSSLCertificate.Hostname = hostName;

        GetHostNamesCheckBoxList();
    }
}
