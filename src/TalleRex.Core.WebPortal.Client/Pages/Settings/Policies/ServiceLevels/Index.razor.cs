/*
 * Backs a page that lists service levels in a table and edits them in a modal dialog. Clicking a
 * row fetches that level into `_model` and then opens the editor, and creating a level resets
 * `_model` before opening it. Deleting asks for confirmation, calls the service under a spinner,
 * then clears the form and reloads the table, and a saved edit does the same clear and reload.
 * License columns turn offer ids into display names through one offer lookup that is loaded lazily
 * and reused.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ServiceLevels;

public partial class Index
{
    ISimpleTable _table = null!;
    ServiceLevelEditor _editModal = null!;

    [Inject]
    protected IconsService Icons { get; set; } = null!;

    async Task Delete(int id, string? name)
    {
        // A null name is shown as "-" in the confirmation text.
        if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", name ?? "-")))
        {
            try
            {
                // `await using` disposes the spinner when the block ends, including when a call
                // inside it throws.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    await ServiceLevelsProxy.DeleteServiceLevel(id);
                    await JsHelper.ToastSuccess(Js);
                    await ClearEditForm();
                    await _table.Reload(true);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    async Task ServiceLevelClick(int id)
    {
        try
        {
            await using (await JsHelper.ShowSpinner(Js))
            {
                // The full level is fetched from the service and replaces `_model` before the
                // dialog opens.
                _model = await ServiceLevelsProxy.GetServiceLevel(id);
                await OpenEditModal(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    async Task CreateNew()
    {
        try
        {
            await ClearEditForm();
            await OpenEditModal(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    async Task OpenEditModal(bool isNew)
    {
        // If the modal reference has not been set yet, the dialog simply does not open.
        if (_editModal != null)
            await _editModal.OpenDialog(isNew);
    }

    async Task ServiceLevelSaved(int? id)
    {
        await ClearEditForm();
        await _table.Reload(true);
    }

    async Task ClearEditForm()
    {
        _model = new ServiceLevelUi();
        await Task.CompletedTask;
    }

    string? StyleForColor(string? color)
    {
        // Null, empty or whitespace colors give an empty style. Otherwise `#` is added, so
        // "ff0000" becomes "color:#ff0000 !important".
        if (string.IsNullOrWhiteSpace(color))
        {
            return "";
        }
        return $"color:#{color} !important";
    }

    [Inject]
    IJSRuntime Js { get; set; } = null!;

    [Inject]
    IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;

    [Inject]
    IServiceLevelsController ServiceLevelsProxy { get; set; } = null!;

    public ServiceLevelUi _model = new();

    /// <summary>
    /// Holds the task rather than its result, so every caller awaits the same single fetch of
    /// offers.
    /// </summary>
    Task<Dictionary<string, string>>? _offerDisplayNamesTask;

    Task<Dictionary<string, string>> GetOfferDisplayNames()
    {
        if (_offerDisplayNamesTask == null)
        {
            _offerDisplayNamesTask = LoadOfferDisplayNames();
        }
        return _offerDisplayNamesTask;
    }

    async Task<Dictionary<string, string>> LoadOfferDisplayNames()
    {
        var offers = await MicrosoftOnlineSharedController.GetHostingPlanAddonsOffers();
        // Offers without an id are dropped, and a missing display name falls back to the id.
        // Duplicate ids make `ToDictionary` throw.
        return offers.Where(o => o.OfferId != null).ToDictionary(o => o.OfferId!, o => o.DisplayName ?? o.OfferId!);
    }

    async Task<string> GetLicensesDisplay(ServiceLevelUi serviceLevel)
    {
        var offerDisplayNames = await GetOfferDisplayNames();
        // Each row fetches its own full level to read `LicenseOffers`. For example, offers "A" and
        // "B", with only "A" named "Alpha", give "Alpha, B".
        var fullLevel = await ServiceLevelsProxy.GetServiceLevel(serviceLevel.LevelId);
        return string.Join(", ", fullLevel.LicenseOffers.Select(offerId => offerDisplayNames.TryGetValue(offerId, out var name) ? name : offerId));
    }
}
