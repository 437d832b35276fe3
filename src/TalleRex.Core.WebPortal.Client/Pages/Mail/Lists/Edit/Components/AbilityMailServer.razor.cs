/*
 * Holds the mail list passed in through BindMailList and re-renders. It sits in the Components
 * namespace that the edit page searches when it resolves an editor control by name.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

/// <summary>
/// Abilitymail: mailing list members.
/// </summary>
public partial class AbilityMailServer : MailEditControlBase, IMailListEditControl
{
    MailListUi? _mailList;

    public async Task BindMailList(MailListUi mailList)
    {
        _mailList = mailList;
        // The bind call comes from the parent page rather than from this component's own events,
        // so it asks for a re-render explicitly.
        StateHasChanged();
        await Task.CompletedTask;
    }
}
