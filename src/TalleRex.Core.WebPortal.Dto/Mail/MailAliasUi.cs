/*
 * Mail alias model: every mail account field plus a ForwardTo address.
 */
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;

namespace TalleRex.Core.WebPortal.Dto.Mail;

public class MailAliasUi : MailAccountUi
{
    public string? ForwardTo { get; set; }
}
