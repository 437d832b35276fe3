/*
 * One notification group recipient with an id, an email, and first and last names.
 */
namespace TalleRex.Core.WebPortal.Dto.NotificationGroups;

public class NotificationGroupPeerUi
{
    public int Id { get; set; }
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
}
