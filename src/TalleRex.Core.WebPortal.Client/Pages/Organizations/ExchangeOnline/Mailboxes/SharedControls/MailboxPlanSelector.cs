/*
 * Fills a dropdown with the organization's Exchange mailbox plans, or with archiving plans when
 * Archiving is set. If the current user lacks View access to mailbox plans, the controller is not
 * called and the list is empty. An optional "None" entry with id -1 can be put first. With
 * PreselectDefault set in single-select mode, it picks a plan and reports the choice to the parent
 * through SelectedValueChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;

public class MailboxPlanSelector : DropdownSelectorBase<int?>
{
    [Inject]
    protected IExchangeOnlineMailboxController Controller { get; set; }

    [Inject]
    protected AuthStateProvider AuthState { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public bool Archiving { get; set; }

    [Parameter]
    public bool AddNone { get; set; }

    [Parameter]
    public bool PreselectDefault { get; set; }

    protected override async Task LoadAsync()
    {
        AuthUser currentUser = await this.AuthState.GetCurrentUser();
        // The permission check happens before any fetch, so a user without View access gets an
        // empty list even when AddNone is false.
        ExchangeMailboxPlanUi[] plans = !AuthHelper.GetPermission(currentUser, PeerPerm.PortalPermissions_Organizations_ExchangeOnline_ExchangeMailboxPlans).HasFlag(RoleAccessTypeUi.View)
            ? Array.Empty<ExchangeMailboxPlanUi>()
            : await Controller.GetExchangeMailboxPlans(OrgItemId, Archiving);

        // The id -1 marks the "None" choice, so it cannot be confused with a real plan id.
        if (AddNone)
            plans = [..plans.Prepend(new ExchangeMailboxPlanUi { MailboxPlanId = -1, MailboxPlan = LocalizationHelper.Localize(this, "Label.None") })];

        Items = [..plans.Select(x => new DropdownSelectorItem<int?>(x.MailboxPlanId, x.MailboxPlan))];

        // Preselect the default plan (or the first one)

        if (!PreselectDefault || Multiple)
            return;
        // Uses the flagged default plan, else the first plan, else keeps the current value. For
        // example, with AddNone and no default, the -1 "None" entry is chosen. With an empty list
        // nothing changes.
        int? defId = plans.FirstOrDefault(x => x.IsDefault)?.MailboxPlanId
                     ?? plans.FirstOrDefault()?.MailboxPlanId
                     ?? SelectedValue;

        // The parent is told only when the value really changes, which avoids a needless change
        // event on every load.
        if (defId != SelectedValue)
        {
            SelectedValue = defId;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
