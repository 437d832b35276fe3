/*
 * A routable Blazor page, open only to authorized users, for editing one mail domain whose package
 * and domain ids come from the query string. On initialization it fetches the domain. Only when
 * that succeeds does it resolve an editor control type by name from the package's mail service
 * provider, render it through a DynamicComponent and hand it the domain. Saving builds a new
 * domain object carrying just the ids, lets the control fill in the rest, sends it to the mail
 * controller and returns to the domain list. Deleting the domain or one of its pointers asks for a
 * yes/no confirmation first, and every failure is shown as a toast instead of propagating.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit;

[Route("/mail/domains/edit")]
[Layout(typeof(Shared.MainLayout))]
[Authorize]
public partial class Edit : ComponentBase
{
    #region Injections
    [Inject] private IconsService Icons { get; set; }
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IPackageController PackageController { get; set; }
    [Inject] private IMailController MailController { get; set; }
    #endregion

    #region Parameters
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DomainId { get; set; }
    #endregion

    #region Variables
    /// <summary>
    /// Table of domain pointers, reloaded after a pointer is deleted.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Its Instance is cast to IMailDomainEditControl to bind and save the domain.
    /// </summary>
    private DynamicComponent _dcRef;
    /// <summary>
    /// Stays null until LoadMailControl resolves a type.
    /// </summary>
    private Type _controlType;
    private bool _isSaveButtonLoading;
    private bool _isDeleteButtonLoading;
    /// <summary>
    /// Set when the domain is missing or fetching it throws; the error message is only filled in
    /// for the missing case, since exceptions are toasted instead.
    /// </summary>
    private bool _loadFailed;
    private string _loadErrorMessage;
    private MailDomainUi _mailDomain;
    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    #endregion

    #region Methods

    private async Task ReloadAsync()
    {
        // Resetting the control type matters because LoadAsync skips LoadMailControl when the
        // fetch fails, which would otherwise leave the previous editor in place.
        _mailDomain = null;
        _controlType = null;
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        await GetMailDomain();
        // The editor control is only resolved and bound once a domain has actually been loaded.
        if (!_loadFailed)
        {
            await LoadMailControl();
        }
    }

    private async Task GetMailDomain()
    {
        _loadFailed = false;
        _loadErrorMessage = null;
        try
        {
            _mailDomain = await MailController.GetMailDomain(DomainId);

            // A null result is treated as not found, with a localized message rather than a toast.
            if (_mailDomain == null)
            {
                _loadFailed = true;
                _loadErrorMessage = LocalizationHelper.Localize<Edit>(this, "NotFound");
            }
        }
        catch (Exception ex)
        {
            _mailDomain = null;
            _loadFailed = true;
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task LoadMailControl()
    {
        try
        {
            string controlNameSpace = typeof(Edit).Namespace + ".Controls";
            // If no provider is returned, controlName is null and the full name ends with the
            // namespace followed by a dot.
            string controlName = (await PackageController.GetPackageServiceProvider(PackageId, ResourceGroupsUi.Mail))?.EditorControl;
            // For example, an editor control named MailEditor gives
            // TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.MailEditor.
            string controlFullName = $"{controlNameSpace}.{controlName}";

            // Tries an exact type lookup first, then a case-insensitive search within the controls
            // namespace.
            _controlType = Type.GetType(controlFullName) ?? TypeHelper.GetTypeIgnoringCase(controlFullName, controlNameSpace);
            StateHasChanged();
            // If the instance does not implement IMailDomainEditControl, the cast throws and the
            // exception is toasted by the catch below.
            var control = (IMailDomainEditControl)_dcRef?.Instance;
            if (control != null && _mailDomain != null)
            {
                await control.BindDomain(_mailDomain);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task DeleteMailDomainPointer(int pointerId)
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(JS, LocalizationHelper.Localize<Edit>(this, "DeletePointerConfirm"), Icons.Class(IconUi.Trash, IconSize.Small)))
            {
                await MailController.DeleteMailDomainPointer(DomainId, pointerId);
                // Refreshes the pointer list so the deleted pointer disappears.
                await _table.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task UpdateMailDomain()
    {
        // The flag is raised and rendered before any await, and the finally block clears it even
        // when saving fails.
        _isSaveButtonLoading = true;
        StateHasChanged();
        try
        {
            // Only the ids are set here; without an editor control, nothing else is sent.
            var mailDomain = new MailDomainUi
            {
                Id = DomainId,
                PackageId = PackageId
            };

            var control = (IMailDomainEditControl)_dcRef?.Instance;
            if (control != null)
            {
                await control.SaveDomain(mailDomain);
            }

            await MailController.UpdateMailDomain(mailDomain);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Edit>(this, "UpdateMailDomainSuccess"));
            // The finally block still runs after navigating away.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isSaveButtonLoading = false;
            StateHasChanged();
        }
    }

    private async Task DeleteMailDomain()
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(JS, LocalizationHelper.Localize<Edit>(this, "DeleteDomainConfirm"), Icons.Class(IconUi.Trash, IconSize.Small)))
            {
                // The delete button only shows loading after the user confirms.
                _isDeleteButtonLoading = true;
                StateHasChanged();
                await MailController.DeleteMailDomain(DomainId);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Edit>(this, "DeleteMailDomainSuccess"));
                RedirectBack();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDeleteButtonLoading = false;
            StateHasChanged();
        }
    }

    private void NavigateToAddPointer()
    {
        // The domain id is formatted with the invariant culture so the query value is the same
        // whatever the current culture.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceMailDomains_AddPoinder, packageId: PackageId, queryParams: new QueryParams
        {
            {QueryParam.ItemId, DomainId.ToString(CultureInfo.InvariantCulture) }
        }));
    }

    private void RedirectBack()
    {
        // Returns to the mail domain list of the same package.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceMailDomains_Index, packageId: PackageId));
    }
    #endregion
}
