/*
 * Offers a Select2 list of members to choose from, typically for assigning user skills. If the
 * parent supplies no members, initialization fetches the system members and keeps only those whose
 * email matches an active peer. Reload turns the members into items labelled with email and name,
 * with the identifier as the value. It disables any member found in DisabledMembers and sorts the
 * items by label. Reload is public, so a parent can rebuild the items after changing
 * DisabledMembers.
 */
using BlazorComponentBus;

using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static TalleRex.Core.WebPortal.Dto.Users.UserStatusUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public partial class UserSkillsSelector : Select2Base<Select2Item, string>
{
    [Parameter]
    public SchedulingGroupMemberLiteUi[] Members { get; set; } = [];

    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; } = null!;

    [Inject]
    private IPeersController PeersController { get; set; } = null!;

    [Parameter]
    public int? UserId { get; set; }
    
    [Parameter]
    public IEnumerable<UserSkillsModel>? DisabledMembers { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The placeholder uses the key "Members" or "Member" depending on whether multiple
        // selection is on.
        InnerPlaceHolder = LocalizationHelper.Localize<UserSkillsSelector>(this, Multiple ? "Members" : "Member");
        if (Members == null || Members.Length == 0)
        {
            // A null or empty Members parameter both lead to the fetch. A fetched list replaces
            // the parameter value.
            Members = await GetAllMembers();
        }
        Reload();
    }

    public void Reload()
    {
        // A member is disabled when any entry in DisabledMembers has the same Identifier. Because
        // the label starts with the email, sorting by label effectively orders the items by email.
        var disabled = DisabledMembers ?? Array.Empty<UserSkillsModel>();
        InnerItems = Members.ToList().Select(o => new Select2Item
        {
            Text = FormatText(o),
            Value = o.Identifier.ToString(),
            Disabled = disabled.Any(p => p.Identifier == o.Identifier)
        }).ToArray().OrderBy(x => x.Text).ToArray();
    }

    private async Task<SchedulingGroupMemberLiteUi[]> GetAllMembers()
    {
        var cwMembers = await ConnectWiseController.GetAllSystemMembersLight(UserId);

        // Fetch peer accounts to check which members are actual peers
        var peers = (await PeersController.GetPeersAll(UserId, false)).Where(p => p.StatusId == UserStatusUi.Active).ToList();
        // Both sides are lowercased with ToLowerInvariant, so the match ignores case. Peers
        // without an email, and members without an email, never match.
        var activePeerEmails = peers.Select(p => p.Email?.ToLowerInvariant()).Where(e => !string.IsNullOrEmpty(e)).ToHashSet();

        // Filter CW members to only those with matching peer email
        return cwMembers.Where(m => 
            !string.IsNullOrEmpty(m.Email) && 
            activePeerEmails.Contains(m.Email.ToLowerInvariant())
        ).ToArray();
    }

    public string FormatText(SchedulingGroupMemberLiteUi item)
    {
        // The label has the form "email (First Last)". A missing first or last name still leaves
        // its space inside the parentheses.
        var sb = new System.Text.StringBuilder(item.Email);
        sb.Append($" ({item.FirstName} {item.LastName})");
        return sb.ToString();
    }
}
