/*
 * Code-behind for a modal dialog for converting an Exchange mailbox. On initialization it asks the
 * mailbox controller which account types the given package allows and maps each type to its
 * localized name. The parent component opens the dialog, marks it busy and closes it through the
 * public methods. The OK action is passed in as a callback parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class ConvertMailboxDialog : ComponentBase
{
    private ModalDialog? _convertMailboxModalDialog;
    [Parameter] [EditorRequired] public int PackageId { get; set; }
    [Parameter] public ExchangeAccountType SelectedAccountType { get; set; } = ExchangeAccountType.User;

    [Parameter] public EventCallback OnOkClicked { get; set; }

    private SortedDictionary<ExchangeAccountType, string>? _mailboxTypesRadio;
    [Inject] public IExchangeServerMailboxController MailboxController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        ExchangeAccountType[] types = await MailboxController.GetExchangeMailboxTypes(PackageId);
        
        // The dictionary keeps entries ordered by enum value, and Add throws if the controller
        // returns the same type twice.
        _mailboxTypesRadio = [];
        foreach (ExchangeAccountType type in types)
        {
            _mailboxTypesRadio.Add(type, this.Localize(type.ToString()));
        }
        
        await base.OnInitializedAsync();
    }

    public async Task OpenConvertMailboxDialog()
    {
        // The modal reference is only assigned once the markup has rendered, so opening before the
        // first render silently does nothing.
        if (_convertMailboxModalDialog is null) return;
        await _convertMailboxModalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _convertMailboxModalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (_convertMailboxModalDialog is not null)
            await _convertMailboxModalDialog.Close();
    }
}
