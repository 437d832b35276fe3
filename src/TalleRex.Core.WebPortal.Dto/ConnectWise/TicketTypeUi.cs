/*
 * Plain data holder counting tickets for one Type, SubType and Item combination.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public sealed class TicketTypeUi
    {
        public string Type { get; set; }

        public string SubType { get; set; }

        public string Item { get; set; }

        public int Count { get; set; }
    }
}
