/*
 * An email signature in both HTML and text form with QR code options, plus an optional account id,
 * a UsersEnabled flag and an ExchangeAccountUi array.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;
public class EmailSignatureUi
{
    public int ID { get; set; }
    public int OrgItemID { get; set; }
    public string Name { get; set; }
    public string Html { get; set; }
    public string Text { get; set; }
    public string QrCodeFields { get; set; }
    /// <summary>
    /// QrCodeSize is nullable, so an unset size is distinct from zero.
    /// </summary>
    public int? QrCodeSize { get; set; }
    public string QrCodeColor { get; set; }
    public string QrCodeSecondaryColor { get; set; }
    public bool QrCodeTransparent { get; set; }
    public int? AccountId { get; set; }
    public bool UsersEnabled { get; set; }
    /// <summary>
    /// Has no initializer, so the array is null until assigned.
    /// </summary>
    public ExchangeAccountUi[] ExchangeAccounts { get; set; }
}
