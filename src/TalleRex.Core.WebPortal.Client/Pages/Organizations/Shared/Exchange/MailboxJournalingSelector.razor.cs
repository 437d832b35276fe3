/*
 * Blazor component for picking a journaling mailbox and a journaling rule scope, with both exposed
 * as two-way bindable parameters. On initialization it asks the controller whether the package's
 * journaling quota allows journaling, and only after that call succeeds does it load the
 * organization's journaling-mailbox accounts. If either call fails, the error is toasted and the
 * account list stays empty. GetJournalingRules turns those accounts into Select2 items whose
 * values are account ids. Selection handlers write through the Current properties, which update
 * the parameter and raise the matching Changed callback.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Exchange;

public partial class MailboxJournalingSelector : ComponentBase
{
    [Inject] protected IExchangeOnlineSharedController Controller { get; set; }
    [Inject] protected IInnerJS<MailboxJournalingSelector> Js { get; set; }

    [Parameter][EditorRequired] public int OrgItemId { get; set; }
    [Parameter][EditorRequired] public int PackageId { get; set; }

    [Parameter]
    public JournalingRuleScopeUi JournalingScope { get; set; }
    
    [Parameter]
    public EventCallback<JournalingRuleScopeUi> JournalingScopeChanged { get; set; }
    
    [Parameter] 
    public int JournalingRuleId { get; set; }

    [Parameter]
    public EventCallback<int> JournalingRuleIdChanged { get; set; }

    /// <summary>
    /// Starting with an empty array means GetJournalingRules yields no options while loading or
    /// after a failed load.
    /// </summary>
    private ExchangeAccountUi[] _exchangeAccounts = [];

    private bool _isJournalingEnabled;
    private bool _isLoading;

    protected JournalingRuleScopeUi CurrentJournalingScope
    {
        get => JournalingScope;
        // The inequality check stops the callback from firing when the same scope is selected
        // again, which avoids redundant change notifications to the parent.
        set { if (JournalingScope != value) { JournalingScope = value; JournalingScopeChanged.InvokeAsync(value);} }
    }

    protected int CurrentJournalingRuleId
    {
        get => JournalingRuleId;
        set { if (JournalingRuleId != value) { JournalingRuleId = value; JournalingRuleIdChanged.InvokeAsync(value);} }
    }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        
        try
        {
            _isJournalingEnabled = await Controller.CheckJournalingQuota(PackageId);
            _exchangeAccounts = await Controller.GetAccounts(OrgItemId, ExchangeAccountType.JournalingMailbox);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // The flag is cleared after the try/catch so loading ends whether or not the controller
        // calls threw.
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private Select2Item[] GetJournalingRules()
    {
        // Values use invariant culture so the option string does not depend on the user's locale;
        // for example, account 42 becomes "42".
        return _exchangeAccounts.Select(x => new Select2Item
        {
            Value = x.AccountId.ToString(System.Globalization.CultureInfo.InvariantCulture),
            Text = x.DisplayName
        }).ToArray();
    }

    private void OnJournalingScopeChanged(JournalingRuleScopeUi scope)
    {
        CurrentJournalingScope = scope;
    }

    private void OnJournalingIdChanged(int ruleId)
    {
        CurrentJournalingRuleId = ruleId;
    }
}
