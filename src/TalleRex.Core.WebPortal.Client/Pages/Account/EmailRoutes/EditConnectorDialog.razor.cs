/*
 * Blazor dialog for editing an existing mail connector, where the user picks whether senders are
 * matched by domain or by IP address. OpenDialog fetches the connector, builds a fresh model and
 * the matching-type and domain selection, loads the domain dropdown, then opens the edit dialog.
 * NewConnectorReview swaps it for a review dialog, and SaveConnectorAsync validates, trims the
 * model through FillDomainsForModel, sends the update and notifies the parent. FixDirectSend
 * merges the route's gateway IPs into the model and records them in _directSendIps so domain-mode
 * trimming keeps them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

public partial class EditConnectorDialog : ComponentBase
{
    enum SenderMatchingTypes
    {
        Domains, SenderIPs
    }

    private ModalDialog _connectorDialogRef;
    private ModalDialog _connectorReviewDialogRef;
    private EditForm _connectorForm;
    private SenderIPAddresses _senderIPAddressesRef;
    private NewMailConnectorUI _model;
    /// <summary>
    /// Enabled state as loaded, compared with the edited model to choose the review status text.
    /// </summary>
    private bool _wasEnabled;
    /// <summary>
    /// Dropdown selection, copied into the model only at save time and only in domain mode.
    /// </summary>
    private string[] _selectedDomains = [];
    /// <summary>
    /// Gateway IPs added by FixDirectSend, compared case-insensitively; cleared on each OpenDialog
    /// and spared when FillDomainsForModel strips IPs.
    /// </summary>
    private readonly HashSet<string> _directSendIps = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Rebuilt with fresh localized text on every access; the sorted dictionary orders entries by
    /// enum value, so Domains comes first.
    /// </summary>
    private SortedDictionary<SenderMatchingTypes, string> SenderMatchingTypesList
        => new()
        {
            { SenderMatchingTypes.Domains, Loc.GetString("SenderDomainsDescription") },
            { SenderMatchingTypes.SenderIPs, Loc.GetString("SenderIPAddressesDescription") },
        };

    private SenderMatchingTypes SelectedSenderMatchingType { get; set; }

    private DropdownSelectorItem<string>[] DomainsList { get; set; } = [];

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int EmailRouteId { get; set; }
    [Parameter] public EventCallback OnSaved { get; set; }

    [Inject] protected IStringLocalizer<EditConnectorDialog> Loc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IEmailRoutesController EmailRoutesController { get; set; }  = null!;
    [Inject] private IDomainSelectorController DomainSelectorController { get; set; } = null!;

    private async Task GetDomainsByCustomer(int customerId)
    {
        var customerDomains = await DomainSelectorController.GetOrganizationDomains(customerId, false);

        // The "*" wildcard entry is placed first, and a null domain name becomes an empty string
        // for both text and value.
        DomainsList = customerDomains
            .Select(x => new DropdownSelectorItem<string>(x.DomainName ?? "", x.DomainName ?? ""))
            .Prepend(new DropdownSelectorItem<string>("*", "*"))
            .ToArray();
    }

    private void OnSelectedDomainsChanged(IReadOnlyList<string> domains)
        => _selectedDomains = domains.ToArray();

    private async Task ResetNewConnectorModel()
    {
        await GetDomainsByCustomer(OrgItemId);
    }

    private async Task FixDirectSend()
    {
        try
        {
            var route = await EmailRoutesController.GetEmailRoute(EmailRouteId);
            var gatewayIps = MailConnectorGatewayIps.ExtractGatewayIps(route?.Route);

            // Without gateway IPs the user is warned and the model is left unchanged.
            if (gatewayIps.Length == 0)
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<EditConnectorDialog>(this, "NoGatewayIPs"));
                return;
            }

            var added = 0;
            foreach (var ip in gatewayIps)
            {
                // Each gateway IP is marked as direct-send even if already listed, but only
                // missing ones are added and counted; with gateway IPs A and B where A is already
                // present, added ends as 1.
                _directSendIps.Add(ip);
                if (_model.SenderIPAddressesList.Any(x => string.Equals(x, ip, StringComparison.OrdinalIgnoreCase))) continue;
                _model.SenderIPAddressesList.Add(ip);
                added++;
            }

            // The child list is reloaded because the model's IP list was changed outside it.
            if (_senderIPAddressesRef != null)
                await _senderIPAddressesRef.ReloadAsync();

            await JsHelper.ToastSuccess(JS, added > 0
                ? LocalizationHelper.LocalizeFormat<EditConnectorDialog>(this, "Success_FixDirectSendAdded", added)
                : LocalizationHelper.Localize<EditConnectorDialog>(this, "Success_FixDirectSendNone"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    public async Task OpenDialog(string identity)
    {
        var mailConnector = await EmailRoutesController.GetEmailConnector(OrgItemId, identity);

        // An unknown identity returns silently, keeping the previous model and leaving the dialog
        // closed.
        if (mailConnector == null) return;

        _model = new NewMailConnectorUI
        {
            Identity = identity,
            Name = mailConnector.Name,
            Enabled = mailConnector.Enabled,
            RequireTls = mailConnector.RequireTls,
            RestrictDomainsToIPAddresses = mailConnector.RestrictDomainsToIPAddresses
        };

        _wasEnabled = mailConnector.Enabled;

        _directSendIps.Clear();

        // The stored value is comma-separated; entries are added without trimming.
        if (!string.IsNullOrWhiteSpace(mailConnector.SenderIPAddresses))
        {
            foreach (var ip in mailConnector.SenderIPAddresses?.Split(',') ?? [])
                _model.SenderIPAddressesList.Add(ip);
        }

        // IP matching is chosen only when IPs exist and domains are not restricted to them; with
        // IPs and the restriction on, domain mode is used and the IPs stay in the model.
        if (_model.SenderIPAddressesList.Any() && mailConnector.RestrictDomainsToIPAddresses == false)
        {
            SelectedSenderMatchingType = SenderMatchingTypes.SenderIPs;
            _selectedDomains = [];
        }
        else
        {
            SelectedSenderMatchingType = SenderMatchingTypes.Domains;
            // Strips the "smtp:" and ";1" text, so "smtp:example.com;1" becomes "example.com".
            _selectedDomains = (mailConnector.SenderDomains?.Split(',') ?? []).Select(x => x.Replace("smtp:", "").Replace(";1", "")).ToArray();

            foreach (var domain in _selectedDomains)
                _model.SenderDomainsList.Add(domain);
        }

        StateHasChanged();

        // Nothing is opened until the markup has bound the edit dialog reference.
        if (_connectorDialogRef == null) return;

        await ResetNewConnectorModel();
        await _connectorDialogRef.OpenDialog();
    }

    private string GetReviewStatusText()
    {
        // Four outcomes: on stays on, off turns on, on turns off, or off stays off.
        if (_model.Enabled)
            return _wasEnabled ? Loc.GetString("StatusOn") : Loc.GetString("TurnItOnAfterSaving");
        return _wasEnabled ? Loc.GetString("TurnItOffAfterSaving") : Loc.GetString("StatusOff");
    }

    private async Task NewConnectorReview()
    {
        if (_connectorReviewDialogRef == null) return;

        // The edit dialog is closed before the review opens; only the review reference is
        // null-checked.
        await _connectorDialogRef.Close();
        await _connectorReviewDialogRef.OpenDialog();
    }

    private async Task SaveConnectorAsync()
    {
        // The spinner is disposed on every exit path, including validation failure and exceptions.
        await using var spinner = await JsHelper.ShowSpinner(JS);

        try
        {
            // A failed validation returns with the review dialog still open and nothing sent.
            if (!await _connectorForm.Validate())
                return;

            FillDomainsForModel(_model);

            await EmailRoutesController.UpdateEmailConnector(OrgItemId, EmailRouteId, _model);

            // Order: close the review, show success, let the parent react, then close the edit
            // dialog; any exception skips the remaining steps and shows an error toast.
            await _connectorReviewDialogRef.Close();
            await JsHelper.ToastSuccess(JS);

            if (OnSaved.HasDelegate)
                await OnSaved.InvokeAsync();

            await _connectorDialogRef.Close();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private void FillDomainsForModel(NewMailConnectorUI model)
    {
        // Cleared unconditionally, so IP mode saves with no sender domains.
        model.SenderDomainsList.Clear();

        if (SelectedSenderMatchingType == SenderMatchingTypes.Domains)
        {
            foreach (var domain in _selectedDomains)
                model.SenderDomainsList.Add(domain);

            // Without the restriction, domain mode keeps only direct-send IPs; a list of A and G
            // where G came from FixDirectSend is saved as just G. ToList snapshots the matches
            // before removal so the list is not modified while enumerated.
            if (model.RestrictDomainsToIPAddresses == false)
            {
                foreach (var ip in model.SenderIPAddressesList.Where(ip => !_directSendIps.Contains(ip)).ToList())
                    model.SenderIPAddressesList.Remove(ip);
            }
        }
    }
}
