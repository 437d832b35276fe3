/*
 * Code-behind for a Blazor page that lists an organization's inbound mail connectors for one email
 * route. The table loads through GetMailConnectors, which also passes every connector's skip IPs
 * up through ConnectorsLoaded. Each row action asks for confirmation in JavaScript, calls the
 * controller, shows a toast and reloads the table. The enhanced-filtering dialog works on the
 * shared _enhancedFilteringModel: SetEnhancedFiltering builds it, the skip-IP handlers change it
 * in memory, and SaveFiltersAsync is the one method here that sends it to the server.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

public partial class MailConnectors
{
    private AddConnectorDialog _addNewConnectorDialogRef;
    private EditConnectorDialog _editConnectorDialogRef;
    private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog _enhancedFilteringDialogRef;
    private SimpleTable<InboudMailConnectorUI> _tableRef;
    private SimpleTable<string> _skipIPsTableRef;
    private EditForm _enhancedFiltersForm;
    /// <summary>
    /// Null while the filtering dialog is loading or has never been opened, so every skip-IP
    /// handler returns early until it is set.
    /// </summary>
    private EnhancedFiltersConnectorUI? _enhancedFilteringModel;

    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public int EmailRouteId { get; set; }
    [Parameter]
    public EventCallback<List<string>> ConnectorsLoaded { get; set; }

    [Inject]
    protected IStringLocalizer<MailConnectors> Loc { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; }
    [Inject]
    private IEmailRoutesController EmailRoutesController { get; set; }
    [Inject]
    private MenuSingleton Menu { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var defaults = await Menu.Defaults.Value;
        // A zero OrgItemId counts as unset and takes the default organization if one exists;
        // otherwise it stays 0.
        if (OrgItemId == 0)
        {
            if (defaults.OrgId.HasValue) OrgItemId = defaults.OrgId.Value;
        }
    }

    private async Task<InboudMailConnectorUI[]> GetMailConnectors()
    {
        var result = await EmailRoutesController.GetEmailConnectors(OrgItemId, EmailRouteId);

        if (ConnectorsLoaded.HasDelegate)
        {
            var skipIPs = result
                .SelectMany(x => x.EFSkipIPs?.Split(',') ?? Array.Empty<string>())
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .ToList();
            await ConnectorsLoaded.InvokeAsync(skipIPs);
        }

        return result;
    }

    private async Task ToggleConnectorEnabledClick(InboudMailConnectorUI connector)
    {
        // The target state is the inverse of the row's current value. Declining the confirmation
        // skips both the call and the reload.
        var enable = !connector.Enabled;
        try
        {
            if (!await JsHelper.Confirm(JS, this.Localize(enable ? "EnableConnectorConfirm" : "DisableConnectorConfirm"), enable ? "brilalin-check" : "brilalin-cross")) return;
            await EmailRoutesController.SetEnabledEmailConnector(OrgItemId, connector.Identity, enable);
            await JsHelper.ToastSuccess(JS, this.Localize(enable ? "Success_Enabled" : "Success_Disabled"));
            await _tableRef.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task ToggleEmailRouteAttachment(InboudMailConnectorUI connector)
    {
        var attach = !connector.IsEmailRouteAttached;

        try
        {
            if (!await JsHelper.Confirm(JS, this.Localize(attach ? "AttachToEmailRouteConfirm" : "DeattachToEmailRouteConfirm"), attach ? "brilalin-path" : "brilalin-cross")) return;
            // Attaching and detaching pass only the route id and connector identity, not
            // OrgItemId.
            if (attach) await EmailRoutesController.AttachToEmailRoute(EmailRouteId, connector.Identity);
            else await EmailRoutesController.DeattachToEmailRoute(EmailRouteId, connector.Identity);
            await JsHelper.ToastSuccess(JS, this.Localize(attach ? "Success_Attached" : "Success_Deattached"));
            await _tableRef.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task EmailConnectorDelete(string identity)
    {
        try
        {
            if (!await JsHelper.Confirm(JS, this.Localize("EmailConnectorDeleteConfirm"), "brilalin-trash")) return;
            // The spinner is disposed before the finally block reloads the table.
            await using (var ctx = await JsHelper.ShowSpinner(JS))
            {
                await EmailRoutesController.RemoveEmailConnector(OrgItemId, EmailRouteId, identity);
                await JsHelper.ToastSuccess(JS, this.Localize("Success_Deleted"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Runs on success, on error, and also when the confirmation is declined, because that
            // return passes through finally.
            await _tableRef.Reload(true);
        }
    }

    private async Task CreateNewAsync() => await _addNewConnectorDialogRef.OpenDialog();
    private async Task EditAsync(string identity) => await _editConnectorDialogRef.OpenDialog(identity);
    /// <summary>
    /// Merges the gateway IPs taken from the route string into the connector's sender IP list and
    /// saves the connector.
    /// </summary>
    private async Task FixDirectSendAsync(string identity)
    {
        try
        {
            if (!await JsHelper.Confirm(JS, this.Localize("FixDirectSendConfirm"), "brilalin-check")) return;

            // The spinner stays up until the method exits, including the early returns.
            await using var ctx = await JsHelper.ShowSpinner(JS);
            var emailRoute = await EmailRoutesController.GetEmailRoute(EmailRouteId);

            var routeString = emailRoute?.Route;
            var gatewayIps = MailConnectorGatewayIps.ExtractGatewayIps(routeString);

            // No gateway IPs means a warning and no change to the connector.
            if (gatewayIps.Length == 0)
            {
                await JsHelper.ToastWarning(JS, this.Localize("NoGatewayIPs"));
                return;
            }

            var connector = await EmailRoutesController.GetEmailConnector(OrgItemId, identity);
            // A missing connector ends the method without any toast.
            if (connector == null) return;

            // The update is rebuilt from the fetched connector, so any field not copied here keeps
            // the new object's defaults in the saved connector.
            var updated = new NewMailConnectorUI
            {
                Identity = connector.Identity,
                Name = connector.Name,
                Enabled = connector.Enabled,
                RequireTls = connector.RequireTls,
                RestrictDomainsToIPAddresses = connector.RestrictDomainsToIPAddresses
            };

            // IP ranges
            foreach (var ip in (connector.SenderIPAddresses ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                updated.SenderIPAddressesList.Add(ip);

            // For example, "smtp:example.com;1" becomes "example.com". Both markers are removed
            // wherever they appear in the string.
            foreach (var domain in (connector.SenderDomains ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(x => x.Replace("smtp:", "").Replace(";1", "")))
                updated.SenderDomainsList.Add(domain);

            var addedCount = 0;
            foreach (var ip in gatewayIps)
            {
                if (updated.SenderIPAddressesList.Any(x => string.Equals(x, ip, StringComparison.OrdinalIgnoreCase))) continue;
                updated.SenderIPAddressesList.Add(ip);
                addedCount++;
            }

            // The update is sent even when no IP was added.
            await EmailRoutesController.UpdateEmailConnector(OrgItemId, EmailRouteId, updated);
            await _tableRef.Reload(true);
            await JsHelper.ToastSuccess(JS, addedCount > 0 ? this.LocalizeFormat("Success_FixDirectSendAdded", addedCount) : this.Localize("Success_FixDirectSendNone"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task SetEnhancedFiltering(string identity)
    {
        if (_enhancedFilteringDialogRef == null) return;

        _enhancedFilteringModel = null;
        // The dialog opens before the connector is fetched, and it shows an empty model until the
        // fetch finishes.
        await _enhancedFilteringDialogRef.OpenDialog();

        try
        {
            var connector = await EmailRoutesController.GetEmailConnector(OrgItemId, identity);
            // If the connector is missing, the dialog stays open with a null model.
            if (connector == null) return;

            var model = new EnhancedFiltersConnectorUI
            {
                Identity = connector.Identity,
            };

            // Unlike SenderIPAddresses, these entries are not trimmed.
            foreach (var ip in (connector.EFSkipIPs ?? string.Empty).Split(',').Where(x => !string.IsNullOrWhiteSpace(x)))
                model.EFSkipIPList.Add(ip);

            _enhancedFilteringModel = model;
            // Needed because the model is assigned after the dialog has already rendered.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task<string[]> GetSkipIPs()
    {
        // Returns a snapshot array, so the skip-IP table sees later list changes only after a
        // reload.
        return _enhancedFilteringModel?.EFSkipIPList.ToArray() ?? Array.Empty<string>();
    }

    private async Task AddSkipIP()
    {
        if (_enhancedFilteringModel == null) return;

        var ip = _enhancedFilteringModel.EFSkipIP?.Trim();
        if (string.IsNullOrWhiteSpace(ip))
        {
            await JsHelper.ToastWarning(JS, this.Localize("Error_IPRequired"));
            return;
        }

        // A trimmed duplicate is rejected with a warning.
        if (_enhancedFilteringModel.EFSkipIPList.Contains(ip))
        {
            await JsHelper.ToastWarning(JS, this.LocalizeFormat("Error_IPExists", ip));
            return;
        }

        _enhancedFilteringModel.EFSkipIPList.Add(ip);
        // Clears the input once the IP has been added.
        _enhancedFilteringModel.EFSkipIP = null;
        await _skipIPsTableRef.Reload(true);
    }

    private async Task ImportFromConnector()
    {
        if (_enhancedFilteringModel == null || string.IsNullOrWhiteSpace(_enhancedFilteringModel.Identity)) return;

        try
        {
            // Fetches the connector again by the identity stored in the model, so the import
            // reflects the server's current sender IPs.
            var connector = await EmailRoutesController.GetEmailConnector(OrgItemId, _enhancedFilteringModel!.Identity);
            if (connector == null) return;

            var ipsToImport = (connector.SenderIPAddresses ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            int importedCount = 0;
            foreach (var ip in ipsToImport)
            {
                if (!_enhancedFilteringModel!.EFSkipIPList.Contains(ip))
                {
                    _enhancedFilteringModel!.EFSkipIPList.Add(ip);
                    importedCount++;
                }
            }

            if (importedCount > 0)
            {
                await _skipIPsTableRef.Reload(true);
                await JsHelper.ToastSuccess(JS, importedCount == 1 ? this.Localize("Success_Imported") : this.LocalizeFormat("Success_ImportedMany", importedCount));
            }
            else
            {
                await JsHelper.ToastWarning(JS, this.Localize("NothingToImport"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task DeleteSkipIP(string skipIp)
    {
        if (_enhancedFilteringModel == null) return;

        if (!await JsHelper.Confirm(JS, this.LocalizeFormat("ConfirmDeleteIP", skipIp), "brilalin-trash")) return;

        // Removal happens only in memory and persists only when SaveFiltersAsync runs.
        _enhancedFilteringModel.EFSkipIPList.Remove(skipIp);
        await _skipIPsTableRef.Reload(true);
    }

    private async Task SaveFiltersAsync()
    {
        if (_enhancedFilteringModel == null) return;
        // The spinner also covers validation and closing the dialog.
        await using var ctx = await JsHelper.ShowSpinner(JS);
        try
        {
            // An invalid form leaves the dialog open without a toast.
            if (await _enhancedFiltersForm.Validate())
            {
                await EmailRoutesController.UpdateEnhancedFiltersConnector(OrgItemId, EmailRouteId, _enhancedFilteringModel);
                await JsHelper.ToastSuccess(JS, this.Localize("Success_FiltersSaved"));
                await _tableRef.Reload(true);
                // The dialog closes only after the save and the table reload have succeeded.
                await _enhancedFilteringDialogRef.Close();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }
}
