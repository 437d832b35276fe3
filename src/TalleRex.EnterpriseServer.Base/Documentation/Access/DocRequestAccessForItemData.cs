using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

namespace TalleRex.EnterpriseServer.Base.Documentation.Access;

/// <summary>
/// A user's request for access to a private documentation item, with the confirmation code and
/// token it was confirmed with and the page the approver is sent to.
/// </summary>
public class DocRequestAccessForItemData
{
    public string ConfirmationRequestPincode { get; set; }
    public Guid ConfirmationRequestToken { get; set; }
    public string UserIPAddress { get; set; }
    public int ItemId { get; set; }
    public LinkedItemType LinkedItemType { get; set; }
    public int RequestAccessUserId { get; set; }
    public int SelectedUserId { get; set; }
    public AccessStatus AccessStatus { get; set; }
    public DateTime UpdatedDate { get; set; }
    public string ConfirmPageUrl { get; set; }
    public string Comment { get; set; }
}
