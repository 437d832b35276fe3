namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A message sent to the users of a Remote Desktop collection, and who sent it when.
/// </summary>
public class RdsMessage
{
    public int Id { get; set; }
    public int RdsCollectionId { get; set; }
    public string MessageText { get; set; }
    public string UserName { get; set; }
    public DateTime Date { get; set; }
}
