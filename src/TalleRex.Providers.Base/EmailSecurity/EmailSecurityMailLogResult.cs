namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>One page of mail log records and the number of records the query matches in all.</summary>
public class EmailSecurityMailLogResult
{
    public int Total { get; set; }
    public EmailSecurityMailLogRecord[] Records { get; set; }
}
