using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;

/// <summary>
/// The provider editor of a mail domain's settings: the edit page binds the loaded domain to it
/// and lets it copy its fields into the domain sent on save.
/// </summary>
public interface IMailDomainEditControl
{
    Task BindDomain(MailDomainUi mailDomain);

    Task SaveDomain(MailDomainUi mailDomain);
}
