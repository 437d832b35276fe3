/*
 * Describes one routing rule: a request, a set of source board ids, an optional destination board,
 * a company identifier, a SendToSocProcessor flag and a validation string.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting
{
    public class RoutingRuleUi
    {
        public int Id { get; set; }

        public string Request { get; set; } = string.Empty;

        public int[] SourceBoardIds { get; set; } = [];

        /// <summary>
        /// Null leaves the destination unset; SourceBoardIds above starts as an empty array.
        /// </summary>
        public int? DestinationBoardId { get; set; }

        public string CompanyIdentifier { get; set; } = string.Empty;

        public bool SendToSocProcessor { get; set; }

        public string Validation { get; set; } = string.Empty;
    }
}
