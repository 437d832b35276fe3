namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The unit of a price's billing interval.
/// </summary>
public enum PriceIntervalUnit
{
    Month = 0,
    Day = 1,
    Year = 2,
}
