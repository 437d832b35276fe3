/*
 * Drives a Blazor form in which the user either creates a new tenant or attaches an existing free
 * one, and can send a partner invitation. The free-tenant list is fetched from the controller for
 * OrgItemId only when attach mode is active. This happens either at startup or when the user
 * switches to that mode, and the result is cached for later switches. Mode and tenant choices are
 * written into the bound Model, and ModelChanged is raised so the parent's two-way binding sees
 * each update.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public partial class NewTenant
{
    #region Injects
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IAzureSettingsGeneralController AzureSettingsGeneralController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<NewTenant> L { get; set; } = null!;
    #endregion

    #region Parameters
    [Parameter]
    public NewTenantModel Model { get; set; } = null!;

    [Parameter]
    public EventCallback<NewTenantModel> ModelChanged { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool CanViewAdminRelationships { get; set; }

    [Parameter]
    public bool CanCreateAdminRelationships { get; set; }

    [Parameter]
    public DropdownSelectorItem<string>[] GdapPolicyItems { get; set; } = [];
    #endregion

    #region Props
    /// <summary>
    /// Null until a load succeeds, which also makes it the cache flag. When set, its first entry is
    /// the empty-value placeholder.
    /// </summary>
    private Select2Item[]? _freeTenants;

    /// <summary>
    /// The same tenants without the placeholder, for the dropdown control.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<string>> _freeTenantItems = [];

    /// <summary>
    /// Stops a second fetch from starting while the first one is still awaiting.
    /// </summary>
    private bool _freeTenantsLoading;

    private bool _partnerInvitationSending;
    #endregion

    #region Lifecycle
    /// <summary>
    /// Create mode does not need the tenant list, so loading waits until the user switches to
    /// attach mode.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (Model.NewTenantMode == NewTenantMode.AttachExistingTenant)
            await EnsureFreeTenantsLoaded();

        await base.OnInitializedAsync();
    }
    #endregion

    #region Methods
    private async Task EnsureFreeTenantsLoaded()
    {
        // Returns early when the list is cached or still loading. If the controller throws,
        // _freeTenants stays null and the next call retries.
        if (_freeTenants is not null || _freeTenantsLoading)
            return;

        _freeTenantsLoading = true;
        // Renders now so the loading state shows before the await.
        StateHasChanged();

        try
        {
            var items = await AzureSettingsGeneralController.GetFreeTenants(OrgItemId);
            
            // The empty-value placeholder is always first; DistinctBy drops a tenant listed twice
            // (the items themselves compare by reference).
            _freeTenants = new[] { new Select2Item(string.Empty, L["Select Tenant for attach..."]) }
                .Union(items?.DistinctBy(x => x.Value).Select(x => new Select2Item
                {
                    Value = x.Value,
                    Text = x.Text
                }) ?? Array.Empty<Select2Item>())
                .ToArray();
            
            // For example, if the server returns tenants A and B, _freeTenants becomes
            // [placeholder, A, B] and this becomes [A, B].
            _freeTenantItems = _freeTenants
                .Where(t => !string.IsNullOrEmpty(t.Value))
                .Select(t => new DropdownSelectorItem<string>(
                    key: t.Value,
                    label: t.Text ?? string.Empty))
                .ToArray();
        }
        finally
        {
            // Runs even when the fetch throws, so the flag cannot stay set and block every later
            // retry.
            _freeTenantsLoading = false;
            StateHasChanged();
        }
    }

    private async Task ModeChanged(NewTenantMode mode)
    {
        Model.NewTenantMode = mode;
        await ModelChanged.InvokeAsync(Model);
        if (mode == NewTenantMode.AttachExistingTenant)
            await EnsureFreeTenantsLoaded();

        if (mode == NewTenantMode.CreateNewTenant)
            Model.AdminUpn.SerDefaultAdminName();
    }

    private async Task FreeTenantChanged(string tenantId)
    {
        // An id that matches nothing leaves both fields null. For a match, the item's display text
        // is stored as the domain.
        var selected = _freeTenants?.FirstOrDefault(i => i.Value == tenantId);
        Model.FreeTenantId = selected?.Value;
        Model.FreeTenantDomain = selected?.Text;
        await ModelChanged.InvokeAsync(Model);
    }
    
    private async Task SendPartnerInvitation()
    {
        // await using disposes the spinner when the method exits, including after the catch block.
        await using var spinner = await JsHelper.ShowSpinner(Js, L["SendingPartnerInvitationLetter"]);
        try
        {
            _partnerInvitationSending = true;
            await AzureSettingsGeneralController.SendPartnerInvitation(OrgItemId);
            
            await JsHelper.ToastSuccess(Js, L["PartnerInvitationLetterSent"], timeout: 5000);
        }
        catch (Exception ex)
        {
            // Failures are shown as a toast instead of being rethrown, so the page keeps running.
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _partnerInvitationSending = false;
        }
    }
    #endregion
}
