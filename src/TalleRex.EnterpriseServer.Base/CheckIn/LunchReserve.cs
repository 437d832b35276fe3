namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A lunch slot of a user; Availability tells how many more reserves the slot takes.
/// </summary>
public class LunchReserve
{
    public string Title { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset EndDate { get; set; }
    public bool IsAvailable { get; set; }
    public int Availability { get; set; }
}
