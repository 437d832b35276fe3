/*
 * Lets the user change the account type of several selected mailboxes at once. Opening the dialog
 * first loads the account types allowed for the package and localizes their labels, and only then
 * shows the modal, so the choices are filled in before it appears. The conversion runs as a
 * background action that sends the organization item, the selected ids and the chosen type to the
 * mailbox controller in one call.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Actions;

public partial class ConvertMailboxAction
{
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter, EditorRequired]
    public IEnumerable<int> SelectedItems { get; set; } = default!;
    [Parameter]
    public EventCallback<ExchangeAccountType> AccountTypeChanged { get; set; }
    [Parameter]
    public ExchangeAccountType SelectedAccountType { get; set; } = ExchangeAccountType.Mailbox;
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;
    [Inject]
    public IExchangeServerMailboxController MailboxController { get; set; } = default!;
    private ModalDialog _convertMailboxModalDialog = default!;
    /// <summary>
    /// Keyed by account type, so the options come out in enum value order; it stays null until the
    /// dialog is opened for the first time.
    /// </summary>
    private SortedDictionary<ExchangeAccountType, string>? _mailboxTypes;
    public async Task OpenConvertMailboxDialog()
    {
        // Types are fetched again on every opening, so the list follows the current package.
        await GetMailboxTypes();
        await _convertMailboxModalDialog.OpenDialog();
    }

    private async Task GetMailboxTypes()
    {
        var mailboxTypes = await MailboxController.GetExchangeMailboxTypes(PackageId);
        // A new dictionary replaces the old one, so types the controller no longer returns are
        // dropped; a repeated type in the response would make Add throw.
        _mailboxTypes = [];
        foreach (var value in mailboxTypes)
        {
           _mailboxTypes.Add(value, LocalizationHelper.Localize(this, value.ToString()));
        } 
    }
    private async Task ConvertMailbox()
    {
       await BackgroundActions.RunActionAsync(
            async () =>
            {
                // ToArray copies the selection at the moment the action runs, and one call covers
                // every selected item.
                await MailboxController.SetMailboxTypeForMultipleUsers(OrgItemId, SelectedItems.ToArray(), SelectedAccountType);
            },
            LocalizationHelper.Localize(this, "Init.UpdateTypes"),
            LocalizationHelper.Localize(this, "Success.UpdateTypes"));
    }
}
