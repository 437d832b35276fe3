/*
 * Notification group with name, description, owning user id and name, and a recipient array that
 * may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.NotificationGroups;

public class NotificationGroupUi
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public int UserId { get; set; }
    public string? OwnerName { get; set; }

    public NotificationGroupPeerUi[]? Recipients { get; set; }
}
