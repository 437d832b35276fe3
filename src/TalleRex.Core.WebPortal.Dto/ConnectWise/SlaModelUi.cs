/*
 * Plain data holder for one SLA row: ticket text fields, tech names, nullable SLA scores, and
 * three durations held twice, once in minutes and once in hours.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public sealed class SlaModelUi
    {
        public string Id { get; set; }
        public string PriorityName { get; set; }
        public string Summary { get; set; }
        public string Contact { get; set; }
        public string Owner { get; set; }
        public string Company { get; set; }
        public string Board { get; set; }
        public string[] Techs { get; set; }
        /// <summary>
        /// All four SLA values are nullable, so an absent score stays null rather than reading as
        /// zero.
        /// </summary>
        public double? SLAScore { get; set; }
        public double? SLARespond { get; set; }
        public double? SLAPlan { get; set; }
        public double? SLAResolve { get; set; }
        public string Lag { get; set; }

        /// <summary>
        /// The minute and hour fields are independent properties; nothing here converts between
        /// them, so 90 in RespondMinutes leaves RespondedHours unchanged.
        /// </summary>
        public int? ResolveMinutes { get; set; }
        public int? ResPlanMinutes { get; set; }
        public int? RespondMinutes { get; set; }

        public int? RespondedHours { get; set; }
        public int? ResplanHours { get; set; }
        public int? ResolutionHours { get; set; }
    }
}
