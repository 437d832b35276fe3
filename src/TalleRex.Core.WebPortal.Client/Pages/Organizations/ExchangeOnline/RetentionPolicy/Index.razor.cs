/*
 * Shows a table of retention policies for the organization item given by the orgItemId query
 * parameter, with create, edit and delete actions. OnInitializedAsync builds the paged filter
 * once, and FetchAsync sends it to the controller to supply rows and record a row count. Edit and
 * create both set the shared _model before opening the editor dialog. Deletion and saves reload
 * the table, and confirmation, spinner and toasts go through JS interop.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicy;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/retention-policy/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Shared with the edit flow: Update replaces it with the fetched policy and ClearEditForm with
    /// a blank one, each before the dialog opens.
    /// </summary>
    private ExchangeOnlineRetentionPolicyUi _model = new();
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;

    [Inject] private IExchangeOnlineRetentionPolicyController ExchangeOnlineRetentionPolicyController { get; set; } =
        null!;

    private ISimpleTable _table = null!;
    private RetentionPolicyEditor _editModal = null!;
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int? OrgItemId { get; set; }
    /// <summary>
    /// Only SetFilter assigns it, and only OnInitializedAsync calls SetFilter, so it keeps the
    /// OrgItemId seen at initialization.
    /// </summary>
    private RetentionPolicyTablePagedFilter Filter { get; set; } = null!;
    private int _rowCount;

    private async Task<ExchangeOnlineRetentionPolicyUi[]> FetchAsync()
    {
        // Without an org item no request is made, and _rowCount keeps its previous value.
        if (!OrgItemId.HasValue) return [];
        var result = await ExchangeOnlineRetentionPolicyController.GetExchangeOnlineRetentionPoliciesPaged(Filter);
        _rowCount = result.Count;
        return result.ToArray();
    }

    protected override async Task OnInitializedAsync()
    {
        SetFilter();
        await base.OnInitializedAsync();
    }

    private void SetFilter()
    {
        Filter = new RetentionPolicyTablePagedFilter
        {
            OrgItemId = OrgItemId,
        };
    }

    private async Task Delete(string id, string? name)
    {
        // A null name shows as "-" in the confirmation text; declining ends the method with no
        // request.
        var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat(this, "ConfirmDelete", name ?? "-"));
        if (!confirmed) return;
        try
        {
            // Disposing the handle at the end of the block hides the spinner, and await using also
            // disposes it when a call throws, before the catch shows the error.
            await using (await JsHelper.ShowSpinner(JS))
            {
                await ExchangeOnlineRetentionPolicyController.Delete(OrgItemId, id);
                await JsHelper.ToastSuccess(JS);
                // Reached only if the delete succeeded, so a failure skips both the success toast
                // and the reload.
                await _table.Reload(true);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task Update(string id)
    {
        try
        {
            await using (await JsHelper.ShowSpinner(JS))
            {
                // If fetching throws, _model is unchanged and the dialog stays closed.
                _model = await ExchangeOnlineRetentionPolicyController.GetRetentionPolicy(OrgItemId, id);
                await OpenEditModal(isNew: false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OnSaved()
    {
        await _table.Reload(true);
    }

    private async Task Create()
    {
        try
        {
            // Resetting first keeps values from an earlier edit out of the create dialog.
            await ClearEditForm();
            await OpenEditModal(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OpenEditModal(bool isNew)
    {
        // When the editor reference is unset, nothing opens and no error is shown.
        if (_editModal != null)
        {
            await _editModal.OpenDialog(isNew);
        }
    }

    private async Task ClearEditForm()
    {
        _model = new ExchangeOnlineRetentionPolicyUi();
        await Task.CompletedTask;
    }
}
