/*
 * Interval units with Month at 0 as the default; the values follow no size order.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public enum PriceIntervalUnitUi
{
    Month = 0,
    Day = 1,
    Year = 2,
}
