using TalleRex.Core.WebPortal.Dto.Mail.Lists;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

/// <summary>
/// The provider editor of a mailing list: the edit page binds the loaded list to it; the editor
/// edits that same object, which the page then saves.
/// </summary>
public interface IMailListEditControl
{
    Task BindMailList(MailListUi mailList);
}
