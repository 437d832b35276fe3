/*
 * Plain data holder for one member: identity strings, four lists of ticket ids, an integer
 * SlaScore, an optional UserId, and UtilizationRate kept as text.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class ConnectWiseSystemMemberUi
    {
        public int Id { get; set; }

        public string Identifier { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// None of the four id lists has an initializer, so each stays null until assigned and
        /// callers must check before enumerating.
        /// </summary>
        public IList<int> OpenedTicketsIds { get; set; }

        public IList<int> Scheduled48hTicketsIds { get; set; }

        public IList<int> ScheduledOver48hTicketsIds { get; set; }

        public IList<int> ResolvedTicketsIds { get; set; }

        public int SlaScore { get; set; }

        public int? UserId { get; set; }

        public string UtilizationRate { get; set; }
    }
}
