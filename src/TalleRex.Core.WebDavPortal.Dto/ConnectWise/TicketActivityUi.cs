namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    /// <summary>
    /// One entry of a ticket's activity feed: a note, a resolution or an event.
    /// </summary>
    public class TicketActivityUi
    {
        public int Id { get; set; }
        public ActivityItemTypeUi Type { get; set; }
        public string Author { get; set; } = "";
        public ActivityRoleUi Role { get; set; }
        public DateTimeOffset When { get; set; }
        public string Body { get; set; } = "";
    }
}
