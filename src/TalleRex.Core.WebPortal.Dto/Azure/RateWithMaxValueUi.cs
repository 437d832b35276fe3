/*
 * Base rate of minimum value, price and margin percent, which BillableItemUi extends.
 */
namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class RateWithMaxValueUi
    {
        public double MinimumValue { get; set; }
        public double Price { get; set; }
        public double MarginPercent { get; set; }
    }
}
