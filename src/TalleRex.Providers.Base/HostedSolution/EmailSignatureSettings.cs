namespace TalleRex.Providers.Base.HostedSolution;

public class EmailSignatureSettings
{
    public bool AllowUserControl { get; set; }
    public int SignatureId { get; set; }
    public int ReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
    public bool? AutoSignatureEnabled { get; set; }
}
