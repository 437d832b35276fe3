/*
 * Mail group on the common provider item, with a member array that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail;

public class MailGroupUi : ServiceProviderItemUi
{
    public string[] Members { get; set; } = [];
}
