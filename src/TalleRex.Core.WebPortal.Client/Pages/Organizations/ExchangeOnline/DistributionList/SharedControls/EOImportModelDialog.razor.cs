/*
 * A modal dialog that imports distribution lists for an organization. OpenDialog opens the modal,
 * then reads the organization's Office 365 settings, and only a tenant id enables import and
 * resets and reloads the table. The table's selection is held in _toBeImport, and OkClick sends it
 * to the distribution list controller behind a spinner. On success it shows a toast, closes the
 * modal and raises OnImported; any error is shown as a toast and leaves the dialog open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;

public partial class EOImportModelDialog
{
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnImported { get; set; }
    [Inject] private IPackageController PackageController { get; set; }
    [Inject] private IPackageAddonsController PackageAddonsController { get; set; }
    [Inject] private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; }
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Set by the component reference after render; while null, OpenDialog does nothing.
    /// </summary>
    private ModalDialog _modal;
    private SimpleTable<ExchangeAccountUi> _table;
    /// <summary>
    /// False until a tenant id is found and set back to false whenever a later open finds none.
    /// </summary>
    private bool _importEnable;
    private int _orgItemId;
    public async Task OpenDialog()
    {
        if (_modal != null)
        {
            await _modal.OpenDialog();
            // The settings are fetched after the modal is already open, so the dialog shows first
            // and the enabled state follows.
            var org = await OrganizationSharedController.GetOrganizationO365Settings(OrgItemId);
            if (org.TenantId != null)
            {
                _importEnable = true;
                // Captures the organization id at the moment the dialog was opened.
                _orgItemId = OrgItemId;
                // The table is cleared before it is reloaded so rows and selection from an earlier
                // open do not carry over.
                _table?.Reset();
                _table?.Reload(true);
            }
            else
            {
                _importEnable = false;
            }
        }
    }

    /// <summary>
    /// Starts empty, so confirming before any selection sends an empty array.
    /// </summary>
    private ExchangeAccountUi[] _toBeImport = Array.Empty<ExchangeAccountUi>();
    private bool _importing;

    private void OnTableSelectionChanged(ExchangeAccountUi[] selectedItems)
    {
        _toBeImport = selectedItems;
    }
    /// <summary>
    /// Fetches the candidate distribution groups for the given organization item id.
    /// </summary>
    private async Task<ExchangeAccountUi[]> GetImportGroup(int orgItemId)
    {
        return await ExchangeOnlineDistributionListsController.GetDistributionGroupImport(orgItemId);
    }

    public async Task OkClick()
    {
        _importing = true;
        // The spinner is disposed when the method exits, whether the import succeeds or fails.
        await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize(this, "Importing Distribution Lists..."));
        try
        {
            // Uses the current OrgItemId parameter, not the id captured in OpenDialog.
            await ExchangeOnlineDistributionListsController.SetDistributionGroupImport(OrgItemId, _toBeImport);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Success"));
            // The modal closes only after a successful import, and OnImported is raised only after
            // it closes.
            await _modal.Close();
            if (OnImported.HasDelegate)
                await OnImported.InvokeAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Cleared in finally so the importing state resets on failure as well.
            _importing = false;
        }
    }
}
