/*
 * One line of a day view: period, customer, ticket, lunch, comment, location, editor, hours and a
 * pending-approval flag.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class DayItemModel
    {
        /// <summary>
        /// Id, Period, Editor and Hours are required, so an object initialiser that leaves any of
        /// them out fails to compile.
        /// </summary>
        public required int Id { get; set; }
        public required string Period { get; set; }
        public string? Customer { get; set; }
        public string? Ticket { get; set; }
        public string? Lunch { get; set; }
        public string? Comment { get; set; }
        public string? Location { get; set; }
        public required string Editor { get; set; }
        public required TimeSpan Hours { get; set; }

        public bool HasPendingApprovalRequest { get; set; }
    }
}
