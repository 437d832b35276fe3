namespace TalleRex.Providers.Base.Mail
{
    /// <summary>A mail alias (forwarding): an address that takes no mail of its own and forwards to ForwardTo.</summary>
    public class MailAlias : MailAccount
    {
        public string ForwardTo { get; set; }
    }
}
