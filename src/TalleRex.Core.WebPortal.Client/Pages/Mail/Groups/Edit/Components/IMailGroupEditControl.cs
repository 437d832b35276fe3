using TalleRex.Core.WebPortal.Dto.Mail;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Groups.Edit.Components;

/// <summary>
/// The provider editor of a mail group: the edit page binds the loaded group to it.
/// </summary>
public interface IMailGroupEditControl
{
    Task BindMailGroup(MailGroupUi mailGroup);
}
