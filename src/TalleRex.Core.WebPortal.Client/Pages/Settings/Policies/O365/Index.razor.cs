/*
 * Backs a Blazor settings page that lists O365 offers in a table and lets the user filter, delete,
 * inspect prerequisites, export to Excel and import offers. Each filter handler writes one
 * property of the shared _filter object and then reloads the table, and the same filter object is
 * passed to the export call, so the file follows the current filters. Server work goes through the
 * injected controller, and results or errors are reported as toasts. Several actions set a boolean
 * flag and clear it in a finally block, so the flag is reset even when the call throws.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using O365ResourceGroupUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365ResourceGroupUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365;

[Authorize]
[Authorize(Policy = @"AccessToPolicies")]
[Layout(typeof(Shared.MainLayout))]
[Route(@"/settings/policies/o365/index")]
public partial class Index : ComponentBase
{
    [Inject]
    protected IJSRuntime Js { get; set; }
    [Inject]
    protected CommonJS CommonJs { get; set; }
    [Inject]
    protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

    private ModalDialog _addOnPrerequisitesModal;
    private SimpleTable<O365OfferRow> _table;
    private O365ResourceGroupsUi _selectedResourceGroup;
    /// <summary>
    /// A single readonly instance is mutated in place by the filter handlers, so every consumer
    /// holding it sees the latest filter values.
    /// </summary>
    private readonly O365OfferFilter _filter = new();
    /// <summary>
    /// Filled only by OpenOfferPrerequisites, just before the prerequisites dialog opens.
    /// </summary>
    private O365OfferWithPrerequisites[] _offersWithPrerequisites;

    private OfferEditForm _editForm;
    private bool _isOpeningModal;
    private async Task OpenModal(string offerId)
    {
        // Drops a second request that arrives while an earlier Open is still awaiting. Exceptions
        // from Open are not caught here and reach the caller.
        if (_isOpeningModal)
        {
            return;
        }

        _isOpeningModal = true;

        try
        {
            await _editForm.Open(offerId);
        }
        finally
        {
            _isOpeningModal = false;
        }
    }

    private async Task ResourceGroupFilterChanged(O365ResourceGroupsUi? value)
    {
        // A null selection becomes the type's default value, and that value is stored in both the
        // filter and the selected-group field.
        _filter.ResourceGroup = _selectedResourceGroup = value.GetValueOrDefault();
        await ReloadTable();
    }

    private async Task NotAvailableOnlyFilterChanged(bool value)
    {
        _filter.NotAvailableOnly = value;
        await ReloadTable();
    }

    private async Task InUseOnlyFilterChanged(bool value)
    {
        _filter.InUseOnly = value;
        await ReloadTable();
    }

    private async Task ReloadTable()
        => await _table?.Reload(true);

    private async Task Delete(string offerId)
    {
        // The && short-circuits, so an empty id never shows the confirmation dialog. The table
        // reloads only after the delete call returns without throwing.
        if (!string.IsNullOrEmpty(offerId) && await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, @"DeleteConfirmation")))
        {
            try
            {
                await MicrosoftOnlineSharedController.DeleteO365Offer(offerId);
                await JsHelper.ToastSuccess(Js);
                await ReloadTable();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private bool _isOpeningPrerequisites;
    private async Task OpenOfferPrerequisites(string offerId)
    {
        if (string.IsNullOrEmpty(offerId) || _isOpeningPrerequisites)
        {
            return;
        }

        _isOpeningPrerequisites = true;

        try
        {
            // The spinner is disposed when the try block exits, whether it completes or throws,
            // before the finally block clears the flag.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var offerWithPrerequisites = await MicrosoftOnlineSharedController.GetO365OfferWithAllPrerequisiteOffers(offerId);
            // Replaces any earlier content with a one-element array holding the fetched offer.
            _offersWithPrerequisites = [offerWithPrerequisites];

            await _addOnPrerequisitesModal.OpenDialog();
        }
        finally
        {
            _isOpeningPrerequisites = false;
        }
    }

    private bool _isExporting;
    private async Task Export()
    {
        try
        {
            _isExporting = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // The name is stamped with the current UTC day, formatted yyyy-MM-dd.
            var fileName = $@"DownloadO365Offers_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";
            var data = await MicrosoftOnlineSharedController.GetO365OffersExcelData(_filter);

            await DownloadReport(fileName, data);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isExporting = false;
        }
    }

    private async Task DownloadReport(string fileName, byte[] data)
    {
        // A null result means no report is available and only a warning is shown. An empty array
        // is not null, so it is still saved.
        if (data == null)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Index>(this, @"ReportNotAvailable"));
            return;
        }

        await CommonJs.SaveAs(fileName, data);
        await JsHelper.ToastSuccess(Js);
    }

    private readonly Guid _fileInputKey = Guid.NewGuid();
    private byte[] _fileData;
    private bool _isImporting;

    private async Task ImportSoftware()
    {
        _isImporting = true;

        try
        {
            // _fileData is sent as it stands, and the table reloads and the success toast appears
            // only if this call does not throw.
            await MicrosoftOnlineSharedController.ImportSoftwareOffers(_fileData);

            await _table.Reload(false);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, @"ImportSuccess"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isImporting = false;
        }
    }
}
