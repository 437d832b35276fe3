/*
 * Sort orders for ticket lists: Updated (0, the default) or Priority.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum TicketSortUi
    {
        Updated,
        Priority
    }
}
