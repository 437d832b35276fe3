/*
 * A result string with an optional status; Status is null until an EmailSecurityStatusUi value is
 * set.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;
public class EmailSecurityResultUi
{
    public string Result { get; set; }
    public EmailSecurityStatusUi? Status { get; set; }
}
