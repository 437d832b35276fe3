using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

/// <summary>
/// A named group of e-mail signatures of an organisation and the accounts it applies to.
/// </summary>
public class EmailSignatureGroupUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int OrgItemId { get; set; }
    public ExchangeOnlineAccountUi[] Accounts { get; set; } = [];
    public EmailSignatureUi[] EmailSignatures { get; set; } = [];
}
