namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>One message of the mail log and what the filter did with it.</summary>
public class EmailSecurityMailLogRecord
{
    public DateTime Date { get; set; }
    public string Sender { get; set; }
    public string Recipient { get; set; }
    public string Subject { get; set; }
    public string Status { get; set; }
}
