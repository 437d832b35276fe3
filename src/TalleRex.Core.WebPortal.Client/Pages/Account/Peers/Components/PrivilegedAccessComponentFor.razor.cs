/*
 * Builds a grouped picker of the groups and roles a peer can be assigned, and two-way binds the
 * chosen ids through PAMIdentityGroups. Both OnInitializedAsync and LoadGroups ask
 * IPeersController whether the peer has a PIM identity and take a domain from the text after '@'
 * in PAMIdentity before calling GenerateList. GenerateList fetches PAM shadow groups for that
 * domain and the PIM-eligible Entra groups and roles, then fills the Select2 and dropdown sources
 * from one list. Every selection change goes through BindGroups, which copies _selectedSource into
 * PAMIdentityGroups and raises PAMIdentityGroupsChanged.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;

public partial class PrivilegedAccessComponentFor : ComponentBase
{
    private MessageBox? _messageBox;
    private bool _visibleMessageBox;
    private bool _isVisibleList;
    private bool _isLoading;
    [Inject] private IPeersController PeersController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Parameter] public bool Visible { get; set; }
    [Parameter] public int PeerId { get; set; }
    [Parameter] public string? PAMIdentity { get; set; }
    [Parameter] public EventCallback<string?> PAMIdentityChanged { get; set; }
    [Parameter] public System.Linq.Expressions.Expression<Func<string?>>? PAMIdentityExpression { get; set; }
    [Parameter] public List<string>? PAMIdentityGroups { get; set; }
    [Parameter] public EventCallback<List<string>?> PAMIdentityGroupsChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool UseDropdownSelector { get; set; }
    private Select2Group[] SourcesForFilter { get; set; } = Array.Empty<Select2Group>();

    private DropdownSelectorGroup<string>[] DropdownSourcesForFilter { get; set; } = Array.Empty<DropdownSelectorGroup<string>>();
    /// <summary>
    /// Both selector kinds share this one selection state, so switching between them keeps the same
    /// ids.
    /// </summary>
    private string[] _selectedSource = Array.Empty<string>();

    /// <summary>
    /// The loading flag is set and rendered before the awaits, and the finally block clears it even
    /// when a call throws.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            StateHasChanged();
            var isPeerHasPim = await PeersController.IsPeerHasPimIdentity(PeerId);
            var isHasGroup = PAMIdentityGroups is not null && PAMIdentityGroups.Any();
            // Because && binds tighter than ||, a peer with PIM always builds the list. Otherwise
            // it is built only when an identity and stored groups exist and nothing is selected
            // yet.
            if ((isPeerHasPim || (PAMIdentity is not null && isHasGroup) && !_selectedSource.Any()))
                await InitializedGroup(PAMIdentity, PAMIdentityGroups);

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// This is the user-triggered reload; any of its three failure paths clears the bound groups to
    /// null and notifies the parent.
    /// </summary>
    private async Task LoadGroups()
    {
        try
        {
            _isLoading = true;
            StateHasChanged();
            var isPeerHasPim = await PeersController.IsPeerHasPimIdentity(PeerId);
            if (string.IsNullOrWhiteSpace(PAMIdentity) && !isPeerHasPim)
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "PAMIdentityIsIncorrect"));
                _isVisibleList = false;
                PAMIdentityGroups = null;
                await PAMIdentityGroupsChanged.InvokeAsync(PAMIdentityGroups);
                return;
            }


            // When PAMIdentity is null here, the peer has PIM, and the current sources are left as
            // they are.
            if (PAMIdentity is not null)
            {
                var domainName = GetDomainName(PAMIdentity);
                if (string.IsNullOrWhiteSpace(domainName) && !isPeerHasPim)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "PAMIdentityIsIncorrect"));
                    _isVisibleList = false;
                    PAMIdentityGroups = null;
                    await PAMIdentityGroupsChanged.InvokeAsync(PAMIdentityGroups);
                    return;
                }

                // A missing domain reaches this point only for a PIM peer and is passed as an
                // empty string, so GetPamGroup is still called. InitializedGroup passes null
                // instead.
                await GenerateList(domainName ?? string.Empty);
            }

        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// An identity without a domain ends quietly with no toast. An empty identity still loads the
    /// PIM sources, using a null domain.
    /// </summary>
    private async Task InitializedGroup(string? pamIdentity, IEnumerable<string>? selectedGroupIds)
    {
        if (!string.IsNullOrEmpty(pamIdentity))
        {
            var domainName = GetDomainName(pamIdentity);
            if (string.IsNullOrEmpty(domainName))
                return;

            await GenerateList(domainName, selectedGroupIds);
        }
        else
        {
            await GenerateList(null, selectedGroupIds);
        }
    }

    private async Task GenerateList(string? domainName, IEnumerable<string>? selectedGroupIds = null)
    {
        try
        {
            // A null domain skips the PAM lookup and uses a new PamService in place of its result.
            var peerGroup = domainName != null ? await PeersController.GetPamGroup(domainName) : new PamService();
            var pimRoles = await PeersController.GetPimEligibleRoles(PeerId);
            var pimGroups = await PeersController.GetPimEligibleGroups(PeerId);
            // The list is shown when any source is present; a non-null ShadowGroups collection
            // counts even if it is empty.
            if ((peerGroup is not null && peerGroup.ShadowGroups is not null) || pimRoles.Any() || pimGroups.Any())
            {
                List<Select2Group> select2Groups = new();
                if (peerGroup is not null && peerGroup.ShadowGroups is not null)
                    AddShadowGroups(peerGroup, select2Groups);
                if (pimGroups.Any())
                    AddPimGroups(pimGroups, select2Groups);
                if (pimRoles.Any())
                    AddPimRoles(pimRoles, select2Groups);
                SourcesForFilter = select2Groups.ToArray();
                DropdownSourcesForFilter = select2Groups
                    .Select(group => new DropdownSelectorGroup<string>(
                        group.Text,
                        group.Items
                            .Select(item => new DropdownSelectorItem<string>(item.Id, item.Text, item.Disabled))
                            .ToArray()))
                    .ToArray();
                // Stored ids are kept only if they still exist, compared case-insensitively.
                // Stored ["ABC","X"] against item "abc" yields ["abc"], taking the item's casing.
                _selectedSource = selectedGroupIds == null
                    ? Array.Empty<string>()
                    : select2Groups
                        .SelectMany(group => group.Items
                            .Select(item => item.Id))
                        .Where(item => selectedGroupIds.Contains(item, StringComparer.InvariantCultureIgnoreCase))
                        .ToArray();
                // Pushing the filtered selection back drops stale ids from the parent's bound
                // value.
                await BindGroups();
                _isVisibleList = true;
                _visibleMessageBox = false;
                return;
            }
            // Reached when no source returned anything; it clears the binding just like LoadGroups
            // does.
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "PAMIdentityIsIncorrect"));
            _isVisibleList = false;
            PAMIdentityGroups = null;
            await PAMIdentityGroupsChanged.InvokeAsync(PAMIdentityGroups);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Each Entra group becomes an item keyed by its GroupId under a localized heading.
    /// </summary>
    private void AddPimGroups(PimEligibleEntraGroupUi[] pimGroups, ICollection<Select2Group> select2Groups)
    {
        select2Groups.Add(new Select2Group(text: LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "Entra ID Groups"), pimGroups.Select(group => new Select2Item(group.GroupId, group.GroupDisplayName)).ToArray()));
    }

    private void AddPimRoles(DirectoryRoleUi[] pimRoles, ICollection<Select2Group> select2Groups)
    {
        // Roles are keyed by RoleTemplateId rather than by a per-assignment id.
        select2Groups.Add(new Select2Group(text: LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "Entra ID Roles"), pimRoles.Select(role => new Select2Item(role.RoleTemplateId, role.DisplayName)).ToArray()));
    }

    private void AddShadowGroups(PamService peerGroup, ICollection<Select2Group> select2Groups)
    {
        List<Select2Item> select2Items = new();
        if (peerGroup.ShadowGroups is not null)
            foreach (var shadowGroup in peerGroup.ShadowGroups.Where(g => g.DisplayName is not null))
                select2Items.Add(new Select2Item(shadowGroup.Id.ToString(CultureInfo.InvariantCulture), shadowGroup.DisplayName));
        select2Groups.Add(new Select2Group(text: LocalizationHelper.Localize<PrivilegedAccessComponentFor>(this, "PAM Groups"), select2Items.ToArray()));
    }

    private async Task OnSourceChanged(string[] arg)
    {
        _selectedSource = arg;
        await BindGroups();
    }

    private async Task OnDropdownSourceChanged(IReadOnlyList<string> values)
    {
        _selectedSource = values.ToArray();
        await BindGroups();
    }

    /// <summary>
    /// This is the single point where the selection leaves the component; both change handlers and
    /// GenerateList call it.
    /// </summary>
    private async Task BindGroups()
    {
        // ToList makes a new list, so the parent does not hold a reference to _selectedSource.
        var ownerGroupIds = _selectedSource
            .Select(x => x)
            .ToList();
        PAMIdentityGroups = ownerGroupIds;
        await PAMIdentityGroupsChanged.InvokeAsync(ownerGroupIds);
    }

    private string? GetDomainName(string pamIdentity)
    {
        var parts = pamIdentity.Split('@');
        if (parts.Length > 1)
        {
            return parts[1];
        }

        return null;
    }
}
