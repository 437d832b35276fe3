/*
 * Adds billable value, external cost and price, margin and price with margin to the inherited
 * minimum value, price and margin percent.
 */
namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class BillableItemUi : RateWithMaxValueUi
    {
        public double BillableValue { get; set; }
        public double ExternalCost { get; set; }
        public double Margin { get; set; }
        public double ExternalPrice { get; set; }
        public double PriceWithMargin { get; set; }
    }
}
