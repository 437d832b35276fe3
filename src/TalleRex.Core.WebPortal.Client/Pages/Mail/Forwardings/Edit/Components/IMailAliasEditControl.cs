using TalleRex.Core.WebPortal.Dto.Mail;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings.Edit.Components;

/// <summary>
/// The provider editor of a mail forwarding (alias): the edit page binds the loaded alias to it.
/// </summary>
public interface IMailAliasEditControl
{
    Task BindMailAlias(MailAliasUi mailAlias);
}
