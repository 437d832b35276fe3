namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// What the anti-spam policy's test mode does with mail that the test filters catch. Bcc needs the recipients in TestModeBccToRecipients.
/// </summary>
public enum Microsoft365SecurityAntiSpamTestModeActionUi
{
    None,
    AddXHeader,
    BccMessage,
    Bcc,
    AddBcc,
    BccToRecipients
}
