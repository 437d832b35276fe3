/*
 * Carries an instructions email: its content and the To and Cc recipients.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class MailboxSetupInstructionsUi
    {
        public string EmailContent { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
    }
}
