namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// SPF, DKIM, DMARC and composite authentication verdicts of an analyzed email.
/// </summary>
public class AnalyzedEmailAuthentication
{
    public string Spf { get; set; }
    public string Dkim { get; set; }
    public string Dmarc { get; set; }
    public string CompositeAuthentication { get; set; }
}
