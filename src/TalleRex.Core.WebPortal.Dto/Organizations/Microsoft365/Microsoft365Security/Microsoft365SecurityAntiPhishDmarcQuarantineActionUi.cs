namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-phishing policy when the sender's DMARC policy is p=quarantine (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiPhishDmarcQuarantineActionUi
{
    Quarantine,
    MoveToJmf
}
