namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An email signature of an organization (or of one account when AccountId is set): its HTML and
/// text, the QR code it carries, and the accounts it is applied to.
/// </summary>
public class EmailSignature
{
    public int ID { get; set; }
    public int ItemID { get; set; }
    public int? AccountId { get; set; }
    public string Name { get; set; }
    public string Html { get; set; }
    public string Text { get; set; }
    public string QrCodeFields { get; set; }
    public int QrCodeSize { get; set; }
    public string QrCodeColor { get; set; }
    public string QrCodeSecondaryColor { get; set; }
    public bool QrCodeTransparent { get; set; }
    public bool UsersEnabled { get; set; }
    public List<ExchangeAccount> ExchangeAccounts { get; set; }
}
