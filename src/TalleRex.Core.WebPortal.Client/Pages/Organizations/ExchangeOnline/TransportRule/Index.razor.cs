/*
 * Shows an organization's Exchange Online transport rules in a table and lets the user delete a
 * rule, move one rule up or down, open its edit page and import global rule templates. The org and
 * package ids come from the query string, and missing ones are filled from the menu defaults when
 * the page initializes. FetchAsync loads the rules and keeps a case-insensitive set of their
 * names, which the import dialog uses to preselect templates. Delete and the moves run through
 * BackgroundActions and reload the table afterwards. Import runs inline with a spinner and keeps
 * each template's result.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/transport-rules/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// If the query string leaves this null, InitDefaultsAsync fills it from the menu defaults.
    /// Fetching, deleting and importing return early when it is still null.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IExchangeOnlineTransportRuleController TransportRuleController { get; set; } = null!;

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    private MenuDefaults _menuDefaults = null!;
    private SimpleTable<ExchangeOnlineTransportRuleUi> _table = null!;
    private int _totalRuleCount = 0;
    private ModalDialog _importDialog = null!;
    private SimpleTable<GlobalExchangeOnlineTransportRuleTemplateForImportUi> _importTable = null!;
    private List<ImportGlobalTransportRuleResultItemUi> _importResults = [];
    /// <summary>
    /// Compared ignoring case, so "Block-Ext" and "block-ext" count as the same rule. Each fetch
    /// replaces the whole set rather than changing it in place.
    /// </summary>
    private HashSet<string> _existingRuleNames = new(StringComparer.OrdinalIgnoreCase);

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;
        // ??= keeps an id given in the query and uses the menu default only when none was given.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task<ExchangeOnlineTransportRuleUi[]> FetchAsync()
    {
        if (!OrgItemId.HasValue)
        {
            return [];
        }

        var data = await TransportRuleController.GetRules(OrgItemId.Value);
        _totalRuleCount = data.Count;
        // Rules with a null name are left out of the set. Building a new set means a deleted rule
        // no longer stops a template from being preselected.
        _existingRuleNames = new HashSet<string>(data.Where(x => x.Name != null).Select(x => x.Name!), StringComparer.OrdinalIgnoreCase);
        // Re-renders the page so the new count and name set reach the markup.
        StateHasChanged();
        return [..data];
    }

    private async Task Delete(ExchangeOnlineTransportRuleUi transportRule)
    {
        if (!OrgItemId.HasValue)
        {
            return;
        }

        // If the user cancels the confirmation, nothing is sent.
        var confirmed = await JsHelper.Confirm(JS, Loc["ConfirmDeleteRule"]);
        if (!confirmed)
        {
            return;
        }

        var deleteTaskName = Loc["DeleteRuleInfo"];
        var deleteTaskSuccess = Loc["DeleteRuleSuccess"];
        // The localized task and success texts are read here, before the delete is handed to the
        // background runner.
        await BackgroundActions.RunActionAsync(() => DeleteActionAsync(transportRule), deleteTaskName, deleteTaskSuccess, "");
    }

    private async Task MoveUp()
    {
        // Exactly one rule must be selected. No selection and several selected each show their own
        // warning; for example, with two rules selected the MoveMessageName toast appears and no
        // call is made.
        var selectedItems = _table.Selected;
        if (selectedItems.Count == 0)
        {
            await JsHelper.ToastWarning(JS, Loc["SelectMessageName"], timeout: 5000);
            return;
        }

        if (selectedItems.Count > 1)
        {
            await JsHelper.ToastWarning(JS, Loc["MoveMessageName"], timeout: 5000);
            return;
        }

        var moveTaskName = Loc["MoveRuleInfo"];
        var moveTaskSuccess = Loc["MoveRuleSuccess"];
        await BackgroundActions.RunActionAsync(() => MoveUpAsync(selectedItems.Single().Name), moveTaskName, moveTaskSuccess, "");
    }

    /// <summary>
    /// Same checks as MoveUp, but calls MoveDownAsync.
    /// </summary>
    private async Task MoveDown()
    {
        var selectedItems = _table.Selected;
        if (selectedItems.Count == 0)
        {
            await JsHelper.ToastWarning(JS, Loc["SelectMessageName"], timeout: 5000);
            return;
        }

        if (selectedItems.Count > 1)
        {
            await JsHelper.ToastWarning(JS, Loc["MoveMessageName"], timeout: 5000);
            return;
        }

        var moveTaskName = Loc["MoveRuleInfo"];
        var moveTaskSuccess = Loc["MoveRuleSuccess"];
        await BackgroundActions.RunActionAsync(() => MoveDownAsync(selectedItems.Single().Name), moveTaskName, moveTaskSuccess, "");
    }

    private async Task DeleteActionAsync(ExchangeOnlineTransportRuleUi transportRule)
    {
        await TransportRuleController.Delete(OrgItemId!.Value, transportRule.Name);
        // Reloads the table after the server change so it shows the current list and order.
        await _table.Reload(true);
    }

    private async Task MoveUpAsync(string name)
    {
        await TransportRuleController.MoveUp(OrgItemId!.Value, name);
        await _table.Reload(true);
    }

    private async Task MoveDownAsync(string name)
    {
        await TransportRuleController.MoveDown(OrgItemId!.Value, name);
        await _table.Reload(true);
    }

    private string GetEditUrl(string name)
    {
        // Passes the rule name as a query parameter, and BuildUrl also carries the package and org
        // ids.
        var query = new QueryParams
        {
            { QueryParam.SpaceExchangeServer_Name, name }
        };
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoTransportRulesEdit,
            packageId: PackageId, orgItemId: OrgItemId, queryParams: query);
    }

    private async Task ShowImportDialog()
    {
        // Clears old results before the dialog opens, so earlier outcomes don't show.
        _importResults.Clear();
        await _importDialog.OpenDialog();
        await _importTable.Reset();
        // Preselects templates marked as customer defaults whose name is not an existing rule, and
        // a null name counts as empty. A default template "Disclaimer" stays unselected if a rule
        // "disclaimer" exists.
        await _importTable.SelectWhere(x => x.UseAsDefaultForCustomers && !_existingRuleNames.Contains(x.Name ?? string.Empty));
    }

    private async Task<GlobalExchangeOnlineTransportRuleTemplateForImportUi[]> GetGlobalTemplates()
    {
        if (!OrgItemId.HasValue)
        {
            return [];
        }

        return (await TransportRuleController.GetGlobalTransportRuleTemplatesForImport(OrgItemId.Value)).ToArray();
    }

    private async Task ImportSelected()
    {
        // A missing org and an empty selection give the same warning.
        if (!OrgItemId.HasValue || _importTable.Selected.Count == 0)
        {
            await JsHelper.ToastWarning(JS, Loc["ImportDialog_SelectRules"], timeout: 5000);
            return;
        }

        try
        {
            // Marks the dialog busy. The finally block clears this flag even if the import throws.
            _importDialog.SetInProcess(true);
            // await using disposes the spinner when the try block ends, which happens before
            // finally runs.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            var result = await TransportRuleController.ImportGlobalTransportRules(
                OrgItemId.Value,
                _importTable.Selected.Select(x => x.TemplateId).ToArray());
            _importResults = result;
            await _table.Reload(true);
            // Clears the selection so the same templates are not imported again by accident.
            await _importTable.SelectWhere(_ => false);

            var successCount = result.Count(x => x.Success);
            // If 3 are selected and 2 succeed, the partial warning shows 2 and 3. An empty result
            // gives 0 == 0 and so shows the success toast.
            if (successCount == result.Count)
            {
                await JsHelper.ToastSuccess(JS, Loc["Success_Imported", successCount], timeout: 5000);
            }
            else
            {
                await JsHelper.ToastWarning(JS, Loc["Warning_ImportPartial", successCount, result.Count], timeout: 5000);
            }
        }
        catch (Exception e)
        {
            // Any exception is shown as an error toast, and _importResults keeps its earlier
            // value.
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _importDialog.SetInProcess(false);
        }
    }
}
