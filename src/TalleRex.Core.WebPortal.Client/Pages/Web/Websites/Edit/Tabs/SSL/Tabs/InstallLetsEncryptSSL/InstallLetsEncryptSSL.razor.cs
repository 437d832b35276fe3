/*
 * Lets the user choose a primary host name and extra names for a Let's Encrypt certificate on a
 * website, then asks the website controller to install it. On initialization it loads the
 * website's domain pointers and builds a dropdown of the website host name plus each pointer name.
 * It also builds a checkbox list of the other names, all pre-checked. Picking a new primary
 * rebuilds the checkbox list so that name is filtered out. Installing sends the website id, the
 * primary name and the checked names, shows a toast, and calls the parent callback on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.InstallLetsEncryptSSL;

public partial class InstallLetsEncryptSSL : ComponentBase
{
    [Parameter]
    public WebsiteUi Website { get; set; }

    [Parameter]
    public EventCallback OnSSLInstalled { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IStringLocalizer<InstallLetsEncryptSSL> Loc { get; set; }

    [Inject]
    private IWebsiteController WebsiteController { get; set; }

    [Inject]
    private IDomainController DomainController { get; set; }

    private bool _isLetsEncryptAgreed;
    private DomainUi[] _domainPointers;
    private List<DropdownSelectorItem<string>> _hostNamesDropdown;
    private CheckBoxListItem<string>[] _hostNamesCheckBoxList;
    private string _selectedHostName;
    private string[] _selectedSans;
    private bool _isButtonLoading;

    protected override async Task OnInitializedAsync()
    {
        // A missing website falls back to id 0 and a null result to an empty array, so the
        // builders always get an array.
        _domainPointers = await DomainController.GetWebSitePointers(Website?.Id ?? 0) ?? Array.Empty<DomainUi>();
        BuildHostNames();
    }

    private void BuildHostNames()
    {
        // The website host name comes first; with host a.com and pointers b.com and c.com the
        // dropdown lists a.com, b.com, c.com.
        List<DropdownSelectorItem<string>> hostNames =
        [
            new(Website?.HostName ?? string.Empty, Website?.HostName ?? string.Empty)
        ];

        foreach (DomainUi domain in _domainPointers ?? Array.Empty<DomainUi>())
        {
            hostNames.Add(new DropdownSelectorItem<string>(domain.Name ?? string.Empty, domain.Name ?? string.Empty));
        }

        _hostNamesDropdown = hostNames;
        // Must be set before the alternative list is built, because that list is filtered by it.
        _selectedHostName = Website?.HostName;

        BuildAlternativeHostNames();
    }

    private void BuildAlternativeHostNames()
    {
        List<CheckBoxListItem<string>> hostNames =
        [
            new()
            {
                Value = Website?.HostName,
                Label = Website?.HostName
            }
        ];

        foreach (DomainUi domain in _domainPointers ?? Array.Empty<DomainUi>())
        {
            hostNames.Add(new CheckBoxListItem<string>
            {
                Value = domain.Name,
                Label = domain.Name
            });
        }

        // With a.com selected this leaves b.com and c.com; choosing b.com leaves a.com and c.com.
        // The match is exact, so any duplicate of the primary is dropped too.
        _hostNamesCheckBoxList = hostNames
            .Where(name => name.Value != _selectedHostName)
            .ToArray();
        // Every remaining name starts checked, so changing the primary resets any names the user
        // had unchecked.
        _selectedSans = _hostNamesCheckBoxList.Select(name => name.Value ?? string.Empty).ToArray();
    }

    private void OnHostNameSelected(string hostName)
    {
        _selectedHostName = hostName;
        BuildAlternativeHostNames();
    }

    private async Task InstallLetsEncryptCertificate()
    {
        try
        {
            // Cleared in the finally block, so it resets whether the install succeeds or throws.
            _isButtonLoading = true;
            await WebsiteController.InstallLetsEncryptCertificate(
                Website?.Id ?? 0,
                _selectedHostName ?? string.Empty,
                _selectedSans ?? []);
            await JsHelper.ToastSuccess(Js, Loc["InstallCertificateSuccess"]);
            // Runs only after a successful install; a failure skips it and shows the error toast
            // instead.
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
}
