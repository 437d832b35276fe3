namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>Filter of a mail log search: the domain, optional sender and recipient, a time span and a page.</summary>
public class EmailSecurityMailLogQuery
{
    public string Domain { get; set; }
    public string Sender { get; set; }
    public string Recipient { get; set; }
    public DateTime? Since { get; set; }
    public DateTime? Until { get; set; }
    public int Offset { get; set; }
    public int Limit { get; set; }
}
