/*
 * One record of a password being shared: the password id, the user name, the share date, an
 * expiration date and the email it was sent to.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class PasswordShareHistoryUi
{
    public int           Id             { get; set; }
    public int           PasswordId     { get; set; }
    public string        Username       { get; set; } = string.Empty;
    public DateTime      Date           { get; set; }
    public DateTime      ExpirationDate { get; set; }
    public string        SentToEmail    { get; set; } = string.Empty;
}
