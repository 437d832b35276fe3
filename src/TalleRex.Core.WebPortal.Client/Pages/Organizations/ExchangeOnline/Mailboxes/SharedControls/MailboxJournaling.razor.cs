/*
 * Loads one Exchange account's journaling state once, when the component first initializes. It
 * checks the package's journaling quota, fetches the organization's journaling-rule accounts, and
 * looks up the account's current rule id and rule. JournalingRules and IsJournalingAllowed only
 * read the fields filled there, so until those awaits finish they report no options and false.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;

public partial class MailboxJournaling : ComponentBase
{
    [Inject]
    protected IExchangeOnlineSharedController Controller { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int AccountId { get; set; }

    [Parameter]
    public bool HideIfNoJournaling { get; set; } = false;

    private bool _journalingEnabled;

    private bool _quotaResult = false;
    /// <summary>
    /// -1 means no rule is assigned; OnInitializedAsync treats any value above -1 as enabled, so a
    /// rule id of 0 still counts as a rule.
    /// </summary>
    private int _journalingId = -1;
    private ExchangeAccountUi[] _exchangeAccounts = [];
    private JournalingRuleScopeUi _selectedScope;

    /// <summary>
    /// Rebuilt on every read, turning each journaling-rule account into a select option whose value
    /// is its AccountId as text; for example, AccountId 12 becomes Value "12".
    /// </summary>
    private Select2Item[] JournalingRules => _exchangeAccounts.Select(x => new Select2Item
    {
        Value = x.AccountId.ToString(),
        Text = x.DisplayName
    }).ToArray();

    // Determine if journaling should be shown based on quota and hide setting
    private bool IsJournalingAllowed
    {
        get
        {
            if (!_quotaResult)
                return false;

            // If HideIfNoJournaling is false, always show when quota is available
            if (!HideIfNoJournaling)
                return true;

            // If HideIfNoJournaling is true, only show if there are existing rules
            return _exchangeAccounts.Any();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _quotaResult = await Controller.CheckJournalingQuota(PackageId);

        _exchangeAccounts = await Controller.GetAccounts(OrgItemId, ExchangeAccountType.JournalingRule);
        _journalingId = await Controller.GetExchangeAccountJournalingRuleId(OrgItemId, AccountId);
        // A returned id of 0 or more turns journaling on; the -1 result leaves it off.
        _journalingEnabled = _journalingId > -1;

        JournalingEmailRuleUi? journaling = await Controller.GetExchangeAccountJournalingRule(OrgItemId, AccountId);
        // When no rule comes back, the scope keeps its prior value, which on first load is the
        // enum's default.
        _selectedScope = journaling?.Scope ?? _selectedScope;

        await base.OnInitializedAsync();
    }
}
