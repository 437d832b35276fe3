using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public partial class UserEvaluateConditionEditor<T> : ConditionEditorBase<T>
{
    #region Public parameters

    /// <summary>
    /// Contoso Space Organization ID.
    /// </summary>
    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Contoso Space Account linked with a valid AD Account (it might also be a mailbox).
    /// </summary>
    [Parameter, EditorRequired]
    public EOAccount[] SelectedAccounts { get; set; } = default!;
    /// <summary>
    /// Blazor two-way binding expects this callback to pair with SelectedAccounts; the editor
    /// raises it after every local change so the parent model stays in step.
    /// </summary>
    [Parameter]
    public EventCallback<EOAccount[]> SelectedAccountsChanged { get; set; }

    /// <summary>
    /// Indicates whether the contoso space account is a manager of a group or directly a member of a group.
    /// </summary>
    [Parameter, EditorRequired]
    public Dto.Organizations.ExchangeOnline.TransportRule.Enums.ExchangeOnlineTransportRuleManagerForEvaluatedUser? UserToEvaluate { get; set; } = default!;
    /// <summary>
    /// Paired with UserToEvaluate for two-way binding; raised after each change and on delete.
    /// </summary>
    [Parameter]
    public EventCallback<Dto.Organizations.ExchangeOnline.TransportRule.Enums.ExchangeOnlineTransportRuleManagerForEvaluatedUser?> UserToEvaluateChanged { get; set; }

    #endregion
    
    #region Private members
    
    /// <summary>
    /// Contoso Space Account list options.
    /// </summary>
    private EOAccountOptions AccountListOptions { get; set; } = new();
    #endregion

    #region Component overrides

    /// <summary>
    /// Initial configuration call.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // All four account kinds are offered here, so the selector lists mailboxes, public
        // folders, contacts and distribution groups together.
        AccountListOptions = GetAccountListOptions(true, true, true, true);
        
        await base.OnInitializedAsync();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Gets the allowed account type options when choosing the senders. The account types depend on the case, that's why different AccountListOptions objects have to be provided.
    /// </summary>
    private static EOAccountOptions GetAccountListOptions(bool loadMailboxes, bool loadPublicFolders, bool loadContacts, bool loadDistributionGroups)
    {
        var accountListOptions = new EOAccountOptions
        {
            DistributionLists = loadDistributionGroups,
            Mailboxes = loadMailboxes,
            Contacts = loadContacts,
            PublicFolders = loadPublicFolders
        };

        return accountListOptions;
    }

    /// <summary>
    /// Triggered when condition is deleted.
    /// </summary>
    protected override async Task DeleteConditionAsync()
    {
        // Deleting clears both values before the callbacks fire, so the parent model drops the
        // condition's data rather than keeping stale selections.
        UserToEvaluate = null;
        SelectedAccounts = null;
        
        // InvokeAsync with no argument sends the callback's default value, which is null for both
        // parameter types and matches the cleared fields.
        await UserToEvaluateChanged.InvokeAsync();
        await SelectedAccountsChanged.InvokeAsync();
        // Field-change notification runs after the parent has received the cleared values, so
        // validation sees the final state.
        NotifyFieldChanged();
        
        // The parent is told last, after the data and validation state are already reset.
        await ConditionDeleted.InvokeAsync();
    }

    /// <summary>
    /// Called when a user is modified.
    /// </summary>
    private async Task OnUserToEvaluateChanged(Dto.Organizations.ExchangeOnline.TransportRule.Enums.ExchangeOnlineTransportRuleManagerForEvaluatedUser? arg)
    {
        UserToEvaluate = arg;

        await UserToEvaluateChanged.InvokeAsync(UserToEvaluate);
        NotifyFieldChanged();
    }

    /// <summary>
    /// Called when recipients are modified.
    /// </summary>
    private async Task OnSelectedAccountsChanged(EOAccount[] arg)
    {
        // The local copy is updated first so the value raised to the parent and the one validated
        // are the same array.
        SelectedAccounts = arg;

        await SelectedAccountsChanged.InvokeAsync(SelectedAccounts);
        NotifyFieldChanged();
    }

    #endregion
}
