/*
 * Code-behind for the Exchange part of a user-creation form. Synchronous initialization copies the
 * email-security defaults from the creation options into the shared model. Async initialization
 * then loads the on-premise mailbox types allowed for the package. Toggling the mailbox-user flag
 * or changing the mailbox plan notifies the parent page, recomputes whether archiving can be
 * offered, and defaults the mailbox type. PopulateModel finally writes the chosen account type
 * into the model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using org = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization;
using exoMailboxes = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionExchange
{
    private bool _mailboxArchivingVisible;
    private DropdownSelectorItem<string>[] _emailProtectionReportFrequency;
    /// <summary>
    /// Keys are the package's mailbox types in enum order and values are their localized names;
    /// this stays null until the async load completes.
    /// </summary>
    private SortedDictionary<ExchangeAccountType, string> _onPremiseMailboxTypes;
    /// <summary>
    /// Holds the enum default until SetSelectedMailboxType first runs.
    /// </summary>
    private ExchangeAccountType _selectedOnPremiseMailboxType;

    [Inject]
    protected IExchangeOnlineMailboxController MailboxController { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected IExchangeServerMailboxController ExchangeMailboxController { get; set; }

    [Parameter]
    public OrgUserCreationModel Model { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int AccountId { get; set; }

    [CascadingParameter(Name = "Page")]
    protected org::ActiveUsers.Create Page { get; set; }

    private DropdownSelectorItem<string>[] GetEmailProtectionReportFrequency()
    {
        // The strings "1" and "7" are the values stored in Model.EmailProtectionReportFrequency;
        // only the labels are localized.
        return new[]
        {
            new DropdownSelectorItem<string>("1", LocalizationHelper.Localize<SectionExchange>(this, "EmailReportFreq_1")),
            new DropdownSelectorItem<string>("7", LocalizationHelper.Localize<SectionExchange>(this, "EmailReportFreq_7"))
        };
    }

    protected override void OnInitialized()
    {
        // Runs before OnInitializedAsync, so the model carries these defaults from the first
        // render without waiting on a server call.
        Model.EnableEmailSecurity = Model.CreationOptions.EnableEmailSecurityChecked;
        Model.EmailProtectionReportFrequency = Model.CreationOptions.EmailProtectionReportFrequency;
        Model.EnableDailyJournalEmail = Model.CreationOptions.EnableDailyJournalEmailChecked;
        _emailProtectionReportFrequency = GetEmailProtectionReportFrequency();
    }

    protected override async Task OnInitializedAsync()
    {
        ExchangeAccountType[] mailboxTypes = await ExchangeMailboxController.GetExchangeMailboxTypes(PackageId);
            // ToDictionary throws ArgumentException if the controller returns the same type twice.
            _onPremiseMailboxTypes = new SortedDictionary<ExchangeAccountType, string>(mailboxTypes.ToDictionary(x => x, y => y.Localize()));

        await base.OnInitializedAsync();
    }

    private async Task SetMailboxArchivingVisibility()
    {
        // Resetting first means a plan change or a switch away from mailbox user always clears
        // archiving, and the user must re-enable it.
        Model.EnableArchiving = false;
        _mailboxArchivingVisible = false;

        if (Model.IsMailboxUser)
        {
            // A missing plan id is sent as -1; if no plan comes back, archiving stays hidden.
            int mailboxPlanId = Model.MailboxPlanId ?? -1;
            ExchangeMailboxPlanUi mailboxPlan = await MailboxController.GetExchangeMailboxPlan(OrgItemId, mailboxPlanId);
            if (mailboxPlan is not null)
            {
                _mailboxArchivingVisible = mailboxPlan.EnableArchiving;
            }
        }
    }

    private void OnEmailProtectionReportFrequencyChanged(string value)
    {
        Model.EmailProtectionReportFrequency = value;
    }

    private async Task OnMailboxPlanIdChanged(int? mailboxPlanId)
    {
        Model.MailboxPlanId = mailboxPlanId;
        await SetMailboxArchivingVisibility();
    }

    private async Task OnIsMailboxUserChanged(bool isMailboxUser)
    {
        Model.IsMailboxUser = isMailboxUser;
        // The parent page is notified before archiving visibility and the mailbox type are
        // refreshed.
        await NotifyDistributionListsChanged(Model.IsMailboxUser);
        await SetMailboxArchivingVisibility();
        SetSelectedMailboxType();
    }

    private async Task NotifyDistributionListsChanged(bool distributionListsEnabled)
    {
        // The spinner is disposed by await using once the parent's notification finishes, even if
        // that call throws.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        await Page.NotifyIsMailboxUserChanged(distributionListsEnabled);
    }

    private void SetSelectedMailboxType()
    {
        // Only the enum default is replaced, so a type already chosen survives turning mailbox
        // user off and on again.
        if (_selectedOnPremiseMailboxType == default)
        {
            _selectedOnPremiseMailboxType = ExchangeAccountType.Mailbox;
        }
    }

    public void PopulateModel()
    {
        // When the user is not a mailbox user, the account type is always Shared, whatever type
        // was selected.
        Model.AccountType = Model.IsMailboxUser
            ? _selectedOnPremiseMailboxType
            : ExchangeAccountType.Shared;
    }
}
