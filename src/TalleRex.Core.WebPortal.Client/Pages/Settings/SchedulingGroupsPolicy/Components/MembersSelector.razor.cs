/*
 * Offers a dropdown for picking one or several scheduling-group members, built on the Select2
 * base. On initialization it sets a localized placeholder that depends on Multiple. If no Members
 * were passed, it fetches ConnectWise system members and keeps only those whose email matches an
 * active peer's email, ignoring case. Reload then turns Members into items sorted by text, marking
 * any in DisabledMembers as disabled. In this class Reload runs only from OnInitializedAsync, so
 * later changes to Members or DisabledMembers take effect only when a caller invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class MembersSelector : Select2Base<Select2Item, string>
{
    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; }

    [Inject]
    private IPeersController PeersController { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public SchedulingGroupMemberLiteUi[] Members { get; set; } = [];

    [Parameter]
    public IEnumerable<SchedulingGroupMemberLiteUi> DisabledMembers { get; set; }


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        InnerPlaceHolder = LocalizationHelper.Localize<MembersSelector>(this,
            Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");

        // An explicitly passed empty array is treated like null, so the full filtered list is
        // loaded instead.
        if (Members is null || Members.Length == 0)
        {
            Members = await GetAllMembers();
        }

        Reload();
    }

    public void Reload()
    {
        var disabled = DisabledMembers ?? [];
        // An item is disabled when its Identifier matches a disabled member, and the items are
        // sorted by the formatted text with the default string comparer.
        InnerItems = [.. Members.ToList()
            .Select(o => new Select2Item
            {
                Text = FormatText(o), Value = o.Identifier.ToString(), Disabled = disabled.Any(x => x.Identifier == o.Identifier)
            })
            .ToArray()
            .OrderBy(x => x.Text)];
    }

    private async Task<SchedulingGroupMemberLiteUi[]> GetAllMembers()
    {
        IEnumerable<SchedulingGroupMemberLiteUi> cwMembers = await ConnectWiseController.GetAllSystemMembersLight(UserId);

        List<PeerRow> activePeers = [.. (await PeersController.GetPeersAll(UserId)).Where(p => p.StatusId == UserStatusUi.Active)];
        // Emails are lower-cased with the invariant culture, and peers with a null or empty email
        // are dropped, so only real addresses can match.
        HashSet<string> activePeerEmails = [.. activePeers.Select(p => p.Email?.ToLowerInvariant()).Where(e => !string.IsNullOrEmpty(e))];

        // Members without an email never appear, and duplicate members are kept as returned.
        return [.. cwMembers.Where(m => !string.IsNullOrEmpty(m.Email) && activePeerEmails.Contains(m.Email.ToLowerInvariant()))];
    }

    public string FormatText(SchedulingGroupMemberLiteUi item)
    {
        StringBuilder stringBuilder = new StringBuilder(item.Email);
        stringBuilder.Append(" (" + item.FirstName + " " + item.LastName + ")");
        return stringBuilder.ToString();
    }
}
